// The game's own scene request: the arguments and route of one SceneProcessor.Goto.
using System.Collections.Generic;

namespace SceneTree
{
    public class SceneRequest
    {
        /// <summary>
        /// One step of the route: up leaves a scene for its parent, down enters a child; path is
        /// the scene the step arrives at.
        /// </summary>
        public class Routing
        {
            public readonly string path;
            public readonly bool isUp;

            public Routing(string path, bool isUp)
            {
                this.path = path;
                this.isUp = isUp;
            }
        }

        private static readonly Dictionary<string, string> _overwrite = new Dictionary<string, string>();

        public readonly List<object> args;
        public readonly string fromPath;
        public readonly string toPath;
        public readonly List<Routing> routings = new List<Routing>();

        public SceneRequest(string from_path, string to_path, object[] args)
        {
            fromPath = from_path;
            toPath = to_path;
            this.args = new List<object>(args ?? new object[0]);
        }

        public object GetArg(int index)
        {
            return (0 <= index && index < args.Count) ? args[index] : null;
        }

        public Routing firstRouting
        {
            get { return 0 < routings.Count ? routings[0] : new Routing(toPath, false); }
        }

        public Routing lastRouting
        {
            get { return 0 < routings.Count ? routings[routings.Count - 1] : new Routing(toPath, false); }
        }

        /// <summary>
        /// From now on a Goto made from the scene at from_path (a result scene leaving) goes to
        /// to_path instead, until ClearOverwrite.
        /// </summary>
        public static void GotoOverwrite(string from_path, string to_path)
        {
            _overwrite[SceneProcessor.Resolve("/", from_path)] = SceneProcessor.Resolve("/", to_path);
        }

        public static void ClearOverwrite()
        {
            _overwrite.Clear();
        }

        internal static string Overwrite(string from_path, string path)
        {
            string to;
            return _overwrite.TryGetValue(from_path, out to) ? to : path;
        }
    }
}
