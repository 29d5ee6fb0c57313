/// <summary>
/// Declares one Clone method whose result is typed as object and needs a cast.
/// </summary>
public interface ICloneableClass
{
    object Clone();
}
