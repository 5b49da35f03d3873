/*
 * Defines a record that can be turned into JSON and back, holding integer codes, string fields and
 * a TypJprl kind, along with two small enums. Each value sits in a private backing field behind a
 * get/set property.
 */
using System.Runtime.Serialization.Json;
using SilverlightApplication1.ServiceReference1;

namespace SilverlightApplication1
{
    /// <summary>
    /// With no explicit values, psk is 0, bzl 1, jp 2 and op 3, and these numbers are what the
    /// serialized TypJprl holds.
    /// </summary>
    public enum TypJprlEnum {psk,bzl,jp,op};
    public enum TypParcelyEnum {kn,pk};
    /// <summary>
    /// ToJson and Parse come from JsonSerializable&lt;Jprl&gt;, so this class needs no
    /// serialization code of its own.
    /// </summary>
    public class Jprl : JsonSerializable<Jprl>
    {
        private TypJprlEnum typJprl;
        public TypJprlEnum TypJprl {get{return typJprl;}set{typJprl=value;}}

        private int lhckod;
        public int LhcKod{get{return lhckod;} set{lhckod=value;}}
        private int odd;
        public int Odd{get{return odd;} set{odd=value;}}
        private int oddId;
        public int OddId{get{return oddId;} set{oddId=value;}}
        private string dil;
        public string Dil { get { return dil; } set { dil = value; } }
        private string por;
        public string Por { get { return por; } set { por = value; } }
        private int maj;
        public int Maj { get { return maj; } set { maj = value; } }
        private int katuze;
        public int Katuze { get { return katuze; } set { katuze = value; } }
        private string pskBzlJpOp;
        public string PskBzlJpOp { get { return pskBzlJpOp; } set { pskBzlJpOp = value; } }
        private string bzlJpOpId;
        public string BzlJpOpId { get { return bzlJpOpId; } set { bzlJpOpId=value; } }
    }
}
