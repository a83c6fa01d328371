/*
 * Turns touch or left-mouse input into one swipe direction per frame. DetectInput must be called
 * every frame; it reads the first touch and, failing that, the mouse, and tracks the pointer's
 * previous and current positions. The movement since the previous frame is normalized and mapped
 * to one of four directions, or to None when it is shorter than m_minSwipeLength. CurrDirection
 * gives that direction as a unit vector, and LastVectorLength gives the last movement length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.InputSystem
{
    public sealed class SwipeSystem : IInputSystem
    {
        /// <summary>
        /// None maps to the zero vector, so CurrDirection is zero when no swipe is detected.
        /// </summary>
        private readonly Dictionary<SwipeDirection, Vector2> m_directionByType = new Dictionary<SwipeDirection, Vector2>
        {
            { SwipeDirection.Up, Vector2.up },
            { SwipeDirection.Down, Vector2.down },
            { SwipeDirection.Left, Vector2.left },
            { SwipeDirection.Right, Vector2.right },
            { SwipeDirection.None, Vector2.zero }
        };

        private float m_minSwipeLength;

        private Vector2 m_startPressPos;
        private Vector2 m_lastPressPos;
        private Vector2 m_currPressPos;
        private Vector2 m_endPressPos;

        private float m_lastSwipeLength;
        private Vector2 m_swipeDelta;
        private SwipeDirection m_direction;
        private bool m_isSwipeEnded;

        public bool NeedToDetectMoves { get; set; }
        public Vector2 CurrDirection => m_directionByType[m_direction];
        public float LastVectorLength => m_lastSwipeLength;

        /// <summary>
        /// Returns false on Began, so DetectInput then tries the mouse and, if nothing applies,
        /// reports None for that frame.
        /// </summary>
        private bool GetTouchInput()
        {
            if (Input.touches.Length != 0)
            {
                Touch t = Input.GetTouch(0);

                if (t.phase == TouchPhase.Began)
                {
                    m_startPressPos = t.position;
                    m_currPressPos = m_startPressPos;
                    m_isSwipeEnded = false;
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    m_endPressPos = t.position;
                    m_isSwipeEnded = true;
                    return true;
                }
                else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
                {
                    m_lastPressPos = m_currPressPos;
                    m_currPressPos = t.position;
                    // Stored but not read by DetectInput, which measures the change in position
                    // itself.
                    m_swipeDelta = t.deltaPosition;
                    return true;
                }
            }
            return false;
        }

        private bool GetMouseInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_startPressPos = Input.mousePosition;
                m_currPressPos = m_startPressPos;
                m_isSwipeEnded = false;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_endPressPos = Input.mousePosition;
                m_isSwipeEnded = true;
                return true;
            }
            else if (Input.GetMouseButton(0))
            {
                m_lastPressPos = m_currPressPos;
                m_currPressPos = Input.mousePosition;
                return true;
            }
            return false;
        }

        public void DetectInput()
        {
            // The mouse is read only when the touch check returns false.
            if (GetTouchInput() || GetMouseInput())
            {
                // On the release frame the direction from the last move frame is kept unchanged.
                if (m_isSwipeEnded)
                {
                    return;
                }

                // On the first move frame after a press, m_lastPressPos equals the press point, so
                // that first delta is measured from the press.
                var swipe = m_currPressPos - m_lastPressPos;
                m_lastSwipeLength = swipe.magnitude;

                if (m_lastSwipeLength < m_minSwipeLength)
                {
                    m_direction = SwipeDirection.None;

                    return;
                }

                swipe.Normalize();
                m_direction = GetDirectionBySwipe(swipe);                

                return;
            }
            m_direction = SwipeDirection.None;
        }

        private SwipeDirection GetDirectionBySwipe(Vector2 swipe)
        {
            // Each direction accepts a unit vector whose other component lies strictly between
            // -0.5 and 0.5, about 30 degrees either side of the axis. A diagonal such as (0.707,
            // 0.707) falls through to None.
            if (swipe.y > 0 && swipe.x > -.5f && swipe.x < .5f)
            {
                return SwipeDirection.Up;
            }
            if (swipe.y < 0 && swipe.x > -.5f && swipe.x < .5f)
            {
                return SwipeDirection.Down;
            }
            if (swipe.x < 0 && swipe.y > -.5f && swipe.y < .5f)
            {
                return SwipeDirection.Left;
            }
            if (swipe.x > 0 && swipe.y > -.5f && swipe.y < .5f)
            {
                return SwipeDirection.Right;
            }
            return SwipeDirection.None;
        }

        private enum SwipeDirection
        {
            Up,
            Down,
            Left,
            Right,
            None
        }
    }
}
