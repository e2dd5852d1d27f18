/// <summary>
/// Native handle that also reports the InstanceContainer it belongs to.
/// </summary>
internal interface INativeInstance : INativeHandle
{
    InstanceContainer Owner { get; }
}
