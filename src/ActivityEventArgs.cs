/*
 * Event data that carries one text message supplied to the constructor.
 */
using System;

namespace Galvilix.BMU.Tools
{
    public class ActivityEventArgs : EventArgs
    {
        public string Message;

        public ActivityEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
