/*
 * Lazy singleton base for plain classes. The first read of Instance builds T through reflection
 * from its parameterless constructor, public or not, then calls OnInit; later reads return the
 * cached object.
 */
using System.Reflection;

public class CharpSingleton<T> where T : class
{
    public static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T) typeof (T).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new System.Type[0], new ParameterModifier[0]).Invoke(null);
                (_instance as CharpSingleton<T>).OnInit();
            }

            return _instance;
        }
    }

    protected virtual void OnInit()
    {
    }
}
