namespace fenvovia
{
    /// <summary>
    /// The same singleton as the global MonoSingleton, named from inside the fenvovia namespace.
    /// </summary>
    public abstract class MonoSingleton<T> : global::MonoSingleton<T> where T : global::MonoSingleton<T>
    {
    }
}
