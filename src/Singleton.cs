using System;

/// <summary>
/// One shared instance of T, made on first use even through a private constructor.
/// </summary>
public abstract class Singleton<T> : IDisposable where T : Singleton<T>
{
    protected static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (T) Activator.CreateInstance(typeof(T), true);
            }

            return mInstance;
        }
    }

    public virtual void Dispose()
    {
    }
}
