/*
 * ObjectHandle packs a node id and a volume id into one string, such as "5||7", and parses that
 * string back. Deserialise also accepts "::" as the separator. Any part that is missing or is not
 * a long stays 0, so null, empty or malformed input gives a handle of 0 and 0 rather than an
 * exception.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    public class ObjectHandle
    {
        public long NodeId { get; set; }
        public long VolumeId { get; set; }

        public ObjectHandle()
        {
        }

        public ObjectHandle(long object_id, long volume_id)
        {
            NodeId = object_id;
            VolumeId = volume_id;
        }

        public string Serialise()
        {
            return $"{NodeId}||{VolumeId}";
        }

        public static ObjectHandle Deserialise(string input_value)
        {
            var result = new ObjectHandle();

            if (!string.IsNullOrEmpty(input_value))
            {
                // Both "5||7" and "5::7" give NodeId 5 and VolumeId 7, and parts after the second
                // are ignored.
                var parts = input_value.Split(new[] { "||", "::" }, StringSplitOptions.None);
                if (parts.Length > 0 && long.TryParse(parts[0], out long node_id))
                {
                    result.NodeId = node_id;
                }

                if (parts.Length > 1 && long.TryParse(parts[1], out long volume_id))
                {
                    result.VolumeId = volume_id;
                }
            }

            return result;
        }
    }
}
