/// <summary>
/// Base for models held by ModelManager; both cycle hooks do nothing unless overridden.
/// </summary>
public class modelBase : ICycle
{
    public string modelName;
    public modelBase() { }

    public virtual void advanceTime(int time) { }

    public virtual void timeRun() { }
}
