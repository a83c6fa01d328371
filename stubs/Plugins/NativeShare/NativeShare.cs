// Stand-in for the NativeShare plugin: there is no share sheet here, so Share prints the title,
// the text and each file with its size.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class NativeShare
{
    public List<string> files = new List<string>();

    private string m_title = "";
    private string m_text = "";

    public void SetTitle(string title) => m_title = title;

    public void SetText(string text) => m_text = text;

    public void AddFile(string filePath) => files.Add(filePath);

    public void Share()
    {
        Debug.output.WriteLine("share: " + m_title + " | " + m_text);
        foreach (var file in files)
        {
            Debug.output.WriteLine("share file: " + Path.GetFileName(file) + " " + new FileInfo(file).Length + " bytes");
        }
    }
}
