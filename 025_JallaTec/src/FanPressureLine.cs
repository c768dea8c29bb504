/*
 * Holds a door fan's number, group number and range index, each exposed through a read-only
 * property over a private field.
 */
namespace JallaTec
{
    public class FanPressureLine
    {
        private int _DoorFanNumber;
        private int _DoorFanGroupNum;
        private int _RangeIndex;

        public int DoorFanNumber { get { return _DoorFanNumber; } }
        public int DoorFanGroupNum { get { return _DoorFanGroupNum; } }
        public int RangeIndex { get { return _RangeIndex; } }
    }
}
