// Stand-in for Consolation (mminer/consolation in-game log console): written from the game's calls, not its code.
using System.Collections.Generic;
using UnityEngine;

namespace Consolation
{
    public class Console : MonoBehaviour
    {
        public bool isVisible;
        public List<string> logs = new List<string>();

        void OnEnable()
        {
            Application.logMessageReceived += HandleLog;
        }

        void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }

        void HandleLog(string message, string stackTrace, LogType type)
        {
            logs.Add(type + ": " + message);
        }

        // Shows (prints to standard output) or hides the collected log lines.
        public void Toggle()
        {
            isVisible = !isVisible;
            if (isVisible)
            {
                System.Console.WriteLine("[Console] " + logs.Count + " lines");
                foreach (string line in logs)
                {
                    System.Console.WriteLine("[Console] " + line);
                }
            }
        }
    }
}
