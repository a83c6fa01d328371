/*
 * Holds one UnityEvent, React, that can be wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class MComparer : MonoBehaviour {
    public UnityEvent React = new UnityEvent();
}
