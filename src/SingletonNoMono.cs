/// <summary>
/// One instance of a plain class, made on first use.
/// </summary>
public class SingletonNoMono<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get { return instance ?? (instance = new T()); }
    }
}
