using System.Collections.Generic;

namespace Bluetooth
{
    /// <summary>
    /// One unit's configuration as whole frames (AA LEN CMD … CRC), in the order they are written.
    /// </summary>
    public class ConfigurationBytes
    {
        public List<byte[]> frames;

        public ConfigurationBytes(List<byte[]> frames)
        {
            this.frames = frames;
        }
    }
}
