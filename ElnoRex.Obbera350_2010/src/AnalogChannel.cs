/*
 * Plain data record pairing CAN channel identifiers with an input range.
 */
namespace ElnoRex.Obbera350_2010
{
    public struct AnalogChannel
    {
        public int CanID; 
        public int ChannelIndex; 
        public uint Ident; 
        public float InMin; 
        public float InMax;
    }
}
