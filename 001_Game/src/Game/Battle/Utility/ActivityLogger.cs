/*
 * Collects battle log text and writes it to the Unity console, optionally forwarding each entry to
 * one listener. Every public method returns at once unless _show is true, and _show starts false.
 * Log appends each argument to a buffer, then Dump prints the buffer and starts a new one.
 */
using System;
using System.Text;
using Engine.Common;
using Game.Battle.Battler;
using UnityEngine;

namespace Game.Battle.Utility
{
    /// <summary>
    /// バトルログ
    /// </summary>
    public class ActivityLogger : Singleton<ActivityLogger>
    {
        private bool _show = false;
        private StringBuilder _builder;
        private Action<IBattler, string, Color> _onWriteLog;

        private ActivityLogger()
        {
            _builder = new StringBuilder();
        }

        /// <summary>
        /// Joins the arguments with one line per argument, calling ToString on each.
        /// </summary>
        private string combine(object[] args)
        {
            StringBuilder builder = new StringBuilder();
            foreach (object o in args)
            {
                builder.Append(o.ToString());
                builder.AppendLine();
            }
            return builder.ToString();
        }

        /// <summary>
        /// Replaces any earlier listener instead of adding to it, so only the last one registered
        /// gets entries.
        /// </summary>
        public void AddListener(Action<IBattler, string, Color> listener)
        {
            _onWriteLog = listener;
        }

        public void Log(bool toListener, IBattler battler, params object[] args)
        {
            Log(toListener, battler, Color.white, args);
        }

        /// <summary>
        /// Appends each argument as its own line and, when toListener is set, sends it to the
        /// listener with a trailing newline. Dump runs at the end, so every call prints its own
        /// lines at once.
        /// </summary>
        public void Log(bool toListener, IBattler battler, Color color, params object[] args)
        {
            if (!_show)
            {
                return;
            }

            foreach (object o in args)
            {
                _builder.Append(o.ToString());
                _builder.AppendLine();

                if (toListener)
                {
                    _onWriteLog(battler, o.ToString() + "\n", color);
                }
            }
            Dump();
        }

        public void LogWarning(params object[] args)
        {
            if (!_show)
            {
                return;
            }

            UnityEngine.Debug.LogWarning(combine(args));
        }

        public void LogError(params object[] args)
        {
            if (!_show)
            {
                return;
            }

            UnityEngine.Debug.LogError(combine(args));
        }

        public void Dump()
        {
            if (!_show)
            {
                return;
            }

            UnityEngine.Debug.Log(_builder.ToString());

            // Starting a fresh builder means each printed message contains only what was logged
            // since the previous dump.
            _builder = new StringBuilder();
        }
    }
}
