/*
 * Converts objects to UTF-8 JSON and back with DataContractJsonSerializer, keyed by the types'
 * public member names; Serialize picks its serializer from the object's runtime type.
 */
using System.Text;
using System.Runtime.Serialization.Json;

public class ParseJson
{
    public static string Serialize(object Obj) {
        using (System.IO.MemoryStream m = new System.IO.MemoryStream()) {
            new DataContractJsonSerializer(Obj.GetType()).WriteObject(m, Obj);
            return Encoding.UTF8.GetString(m.ToArray());
        }
    }

    public static T Parse<T>(string jsonString) {
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(jsonString))) {
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
        }
    }

}
