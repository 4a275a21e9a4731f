using System;

public class RandomManager : Singleton<RandomManager>
{
    private Random random = new Random();

    /// <summary>
    /// A whole number in [0, max).
    /// </summary>
    public int NextInt(int max)
    {
        return random.Next(max);
    }

    /// <summary>
    /// A number in [0, max).
    /// </summary>
    public float NextFloat(float max)
    {
        return (float) random.NextDouble() * max;
    }
}
