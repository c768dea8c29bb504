namespace MelveNix
{
    /// <summary>
    /// A door fan description that combines fan and gauge details.
    /// </summary>
    public interface IDoorFanDescriptor : IFanDescriptor, IGaugeDescriptor
    {

        bool Using450Fan();

    }   // end of IDoorFanDescriptor interface
}
