// The game's own plain singleton base: one instance per type, created on first use.
namespace Engine.Common
{
    public class Singleton<T> where T : class
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = (T)System.Activator.CreateInstance(typeof(T), true);
                }
                return _instance;
            }
        }
    }
}
