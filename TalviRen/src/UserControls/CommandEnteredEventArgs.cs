/*
 * Event data that carries an entered command string to its subscribers.
 */
using System;

namespace TalviRen.UserControls
{
    public class CommandEnteredEventArgs : EventArgs
    {
        public CommandEnteredEventArgs(string command)
        {
            Command = command;
        }

        /// <summary>
        /// The private setter leaves the value fixed once the constructor has set it.
        /// </summary>
        public string Command { get; private set; }
    }
}
