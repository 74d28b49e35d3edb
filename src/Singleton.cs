// 처음 쓸 때 만들어지는 싱글톤
public class Singleton<T> where T : class, new()
{
    static T instance;

    /// <summary>
    /// The instance is created on the first read of GetInstance, and every later read returns that
    /// same object.
    /// </summary>
    public static T GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
