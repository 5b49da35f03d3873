/*
 * Holds the two integer values LhcKod and Maj, and takes ToJson and Parse from its base class.
 */
namespace SilverlightApplication1
{
    public class Lhc : JsonSerializable<Lhc>
    {
        private int lhckod;
        public int LhcKod { get { return lhckod; } set { lhckod = value; } }
        private int maj;
        public int Maj { get { return maj; } set { maj = value; } }
    }
}
