/*
 * Keeps two static flags, active and activeLog, that mirror text resources named debugMode and
 * logMode. The static constructor clears both flags and then reads them through Awake. Each getter
 * loads its resource and sets its flag to true only when the text is exactly "1". Each setter
 * writes "1" or "0" to a file under the project's Assets/Resources folder and updates the cached
 * flag.
 */
using UnityEngine;
using System.IO;
 
namespace ALLETOR{
	public static class DebugMode
	{
        /// <summary>
        /// Built from Application.dataPath, so it points at the project's Assets/Resources folder.
        /// </summary>
        static string debugPath = Application.dataPath + "/../Assets/Resources/debugMode.txt";
        static string logPath = Application.dataPath + "/../Assets/Resources/logMode.txt";

        public static bool active;
        public static bool activeLog;

        static DebugMode() {
            DebugMode.active = false;
            DebugMode.activeLog = false;
            DebugMode.Awake();
        }

        static void debugFileInit() {
        }

        static void logFileInit() {
        }

        public static void Awake() {
            DebugMode.active = DebugMode.IsDebug;
            DebugMode.activeLog = DebugMode.IsLog;
        }

        public static bool IsDebug {
            get {
                DebugMode.debugFileInit();
                // A missing resource counts as false; any text other than exactly "1", including
                // "1" followed by a newline, also gives false.
                TextAsset txtAsset = (TextAsset)Resources.Load("debugMode");
                if (txtAsset != null) {
                    string txt = txtAsset.text;
                    DebugMode.active = (txt == "1");
                    return DebugMode.active;
                }
                DebugMode.active = false;
                return DebugMode.active;
            }
            set {
                DebugMode.debugFileInit();
                // Writes "1" or "0", the exact text that the getter compares against.
                File.WriteAllText(DebugMode.debugPath, (value ? 1 : 0).ToString());
                DebugMode.active = value;
            }
        }

        public static bool IsLog {
            get {
                DebugMode.logFileInit();
                TextAsset txtAsset = (TextAsset)Resources.Load("logMode");
                if (txtAsset != null) {
                    string txt = txtAsset.text;
                    DebugMode.activeLog = (txt == "1");
                    return DebugMode.activeLog;
                }
                DebugMode.activeLog = false;
                return DebugMode.activeLog;
            }
            set {
                DebugMode.debugFileInit();
                File.WriteAllText(DebugMode.logPath, (value ? 1 : 0).ToString());
                DebugMode.activeLog = value;
            }
        }
    }
}
