/*
 * Carries one touch on the control, with its action, timestamp and x, y point, set once by the
 * constructor; only a subclass can change them through the protected setters.
 */
using System;
using SmartExtensionCS.Aef.Control;

namespace SmartExtensionCS.Utils.Control
{
    public class ControlTouchEventArgs
    {
        public TouchAction Action { get; protected set; }
        public long TimeStamp { get; protected set; }
        public int X { get; protected set; }
        public int Y { get; protected set; }

        public ControlTouchEventArgs(TouchAction action, long timeStamp, int x, int y)
        {
            this.Action = action;
            this.TimeStamp = timeStamp;
            this.X = x;
            this.Y = y;
        }
    }
}
