/*
 * Gives derived types a JSON round trip with DataContractJsonSerializer. ToJson writes the
 * instance into a memory stream and reads it back as text, and Parse turns a string into a new T.
 */
using System.Text;
using System.Runtime.Serialization.Json;

namespace SilverlightApplication1
{
    public abstract class JsonSerializable<T>
    {
        public string ToJson()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                serializer.WriteObject(ms, this);
                // The stream must be rewound here, because after WriteObject its position is at
                // the end and ReadToEnd would return nothing.
                ms.Seek(0, System.IO.SeekOrigin.Begin);

                var reader = new System.IO.StreamReader(ms);
                return reader.ReadToEnd();
            }
        }
        public static T Parse(string data)
        {
            // The text is encoded as UTF-16 little-endian bytes, an encoding the JSON reader
            // accepts.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Encoding.Unicode.GetBytes(data)))
            
            {
                var serializer = new DataContractJsonSerializer(typeof(T));    
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}
