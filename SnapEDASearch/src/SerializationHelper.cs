/*
 * Writes an object of type T to a file with DataContractSerializer and reads it back, reporting
 * failure as false on write and default(T) on read instead of throwing.
 */
using System.IO;
using System.Runtime.Serialization;
using SnapEDASearch.Properties;

namespace SnapEDASearch
{
    internal class SerializationHelper<T>
    {
        /// <summary>
        /// function to serialize user information to a file
        /// </summary>
        internal bool Serialize(T objectToSerialize, string folder, string fileName)
        {
            try
            {
                using (var fs = new FileStream(Path.Combine(folder, fileName), FileMode.Create))
                {
                    var serializer = new DataContractSerializer(typeof(T));
                    serializer.WriteObject(fs, objectToSerialize);
                }
            }
            catch { return false; }

            return true;
        }

        /// <summary>
        /// function to deserialize user information stored in the file
        /// </summary>
        internal T Deserialize(string folder, string fileName)
        {
            T objectToDeserialize = default(T);
            try
            {
                // The read runs only if a file named by
                // Resources.UserInformationSerializationFileName exists in the system temp folder;
                // otherwise default(T) is returned without opening folder/fileName.
                if (File.Exists(Path.Combine(Path.GetTempPath(), Resources.UserInformationSerializationFileName)))
                {
                    using (FileStream fs = new FileStream(Path.Combine(folder, fileName), FileMode.Open))
                    {
                        var serializer = new DataContractSerializer(typeof(T));
                        // The data must have been written for the same type T, as Serialize does;
                        // a mismatched or unreadable file lands in the catch and yields
                        // default(T).
                        objectToDeserialize = (T)serializer.ReadObject(fs);
                    }
                }
            }
            catch
            {
                return default(T);
            }
            return objectToDeserialize;
        }
    }
}
