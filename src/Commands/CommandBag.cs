/*
 * Gives each command class one lazily created shared instance through a static Instance property.
 * The instance is built with double-checked locking on a static lock object.
 */
namespace Litera.Commands {
    public abstract class CommandBag<T> where T : class, new() {
        private static T _instance;
        private static object syncRoot = new object();

        protected CommandBag() { }
        public static T Instance {
            get {
                if (_instance == null) {
                    lock (syncRoot) {
                        // The second null check stops two threads that both passed the first check
                        // from creating two instances.
                        if (_instance == null) {
                            _instance = new T();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
