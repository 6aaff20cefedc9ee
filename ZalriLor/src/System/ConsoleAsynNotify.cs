/*
 * Progress notifier that turns off the base timer and writes each Advance message to the console,
 * ignoring the work amount.
 */
using System;

namespace System
{
    public class ConsoleAsynNotify : DefaultAsynNotify
    {
        public ConsoleAsynNotify()
        {
            TimerEnable = false;
        }

        public override void Advance(double work, string message = "")
        {
            Console.WriteLine(message);
        }
    }
}
