namespace MelveNix
{
    /// <summary>
    /// The control role of a door fan within its group.
    /// </summary>
    public enum DoorFanRole
    {
        Primary,  //Primary is the device (and its software) designated as the master of the whole group
        Slave     //Slave is a control app that mirrors the primary
    }   // end of DoorFanRole enum
}
