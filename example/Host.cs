using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Objects.FieldObjects;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Water;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The engine's host: loads the scene, runs the frames, turns commands into taps and clicks, and
    /// prints what the screen shows.
    /// </summary>
    public sealed class Host
    {
        private readonly TextWriter m_output;

        public Host(TextWriter output)
        {
            m_output = output;
            Debug.output = output;
        }

        public void Start()
        {
            Engine.SetSceneBuilder(Scene.Build);
            SceneManager.LoadScene(0);
            Engine.Frame();
        }

        public static void Frames(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>Carries out one command; false for quit.</summary>
        public bool Run(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.FirstOrDefault() ?? "", argument = words.Length > 1 ? words[1].Trim() : "";
            float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var amount);
            switch (command)
            {
                case "quit":
                    return false;
                case "click":
                    Click(argument);
                    break;
                case "hold":
                    Hold(amount);
                    break;
                case "wait":
                    Frames(amount);
                    break;
                case "drag":
                    Drag(amount);
                    break;
                case "":
                    break;
                default:
                    m_output.WriteLine("unknown command: " + command + " (click NAME, hold SECONDS, wait SECONDS, drag AMOUNT, quit)");
                    break;
            }
            return true;
        }

        private void Click(string name)
        {
            var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            if (button == null)
            {
                m_output.WriteLine("no button " + name + " on the screen");
                return;
            }
            foreach (var handler in button.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(new PointerEventData());
            }
            button.onClick.Invoke();
            Engine.Frame();
        }

        private void Hold(float seconds)
        {
            if (!Visible("PlaySurface"))
            {
                m_output.WriteLine("the play surface is not on the screen");
                return;
            }
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Input.SetMouseButton(true);
            Scene.Press();
            Frames(seconds);
            var indicator = Object.FindObjectOfType<HeightIndicatorController>()?.GetComponent<Image>();
            m_output.WriteLine("released at indicator " + (indicator == null ? "hidden" : Number(indicator.fillAmount)));
            Input.SetMouseButton(false);
            Scene.Release();
            Engine.Frame();
        }

        private void Drag(float amount)
        {
            var scroll = Object.FindObjectOfType<ScrollRect>();
            if (scroll == null)
            {
                m_output.WriteLine("the store is not on the screen");
                return;
            }
            Scene.DragStart();
            Input.SetMouseButton(true);
            for (int i = 0; i < 10; i++)
            {
                scroll.horizontalNormalizedPosition += amount / 10;
                Engine.Frame();
            }
            Input.SetMouseButton(false);
            Scene.DragEnd();
            Frames(1.5f);
        }

        private static bool Visible(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

        public string Show()
        {
            var screen = new StringBuilder("--- screen ---\n");
            foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.enabled))
            {
                screen.Append("  ").Append(text.name).Append(": ").Append(text.text).Append('\n');
            }
            screen.Append("buttons: ").Append(string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => b.name))).Append('\n');
            var avatars = Object.FindObjectsOfType<PlayerAvatar>().Select(a => a.name + (a.transform.parent == null ? "" : " on " + a.transform.parent.name));
            screen.Append("avatars: ").Append(string.Join(", ", avatars)).Append('\n');
            foreach (var label in GUI.labels)
            {
                screen.Append("gui: ").Append(label).Append('\n');
            }
            screen.Append("field:");
            foreach (var part in Object.FindObjectsOfType<PlayerPart>())
            {
                screen.Append(' ').Append(part.name).Append(' ').Append(Position(part.transform.position)).Append(" h").Append(Number(part.PlayerHeight));
            }
            foreach (var block in Object.FindObjectsOfType<Block>().OrderBy(b => b.transform.position.x))
            {
                screen.Append(" | pillar ").Append(Position(block.transform.position)).Append(" h").Append(Number(block.CurrHeight));
            }
            var water = Object.FindObjectOfType<WaterController>();
            if (water != null)
            {
                screen.Append(" | water ").Append(Number(water.transform.position.y + water.transform.lossyScale.y));
            }
            var camera = Object.FindObjectOfType<Camera>();
            if (camera != null)
            {
                screen.Append(" | camera ").Append(Position(camera.transform.position)).Append(" yaw ").Append(Number(camera.transform.eulerAngles.y));
            }
            return screen.Append('\n').ToString();
        }

        private static string Number(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        private static string Position(Vector3 position) => "(" + Number(position.x) + ", " + Number(position.y) + ")";
    }
}
