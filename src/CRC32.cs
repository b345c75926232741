using System.IO;

public class CRC32
{
  private const int BUFFER_SIZE = 1024;    
  private uint[] crc32Table;

  public CRC32()
  {
    uint crc;
    uint poly = 0xedb88320;

    crc32Table = new uint[256];

    // Builds a lookup table from the reflected polynomial, one entry for each byte value, by
    // shifting out eight bits.
    for (uint i = 0; i < 256; i++)
    {
      crc = i;
      for (uint j = 8; j > 0; j--)
      {
        if ((crc & 1) == 1)
        {
          crc = (crc >> 1) ^ poly;
        }
        else
        {
          crc >>= 1;
        }
      }
      crc32Table[i] = crc;
    }
  }
    
  public uint GetCrc32(Stream stream)
  {
    // The register starts at all ones and is inverted at the end. An empty stream or string
    // therefore gives 0.
    uint crc32Result = 0xFFFFFFFF;
    byte[] buffer = new byte[BUFFER_SIZE];
    var bytesRead = stream.Read(buffer, 0, BUFFER_SIZE);

    while (bytesRead > 0)
    {
      for (int i = 0; i < bytesRead; i++)
      {
        crc32Result = (crc32Result >> 8) ^ crc32Table[buffer[i] ^ (crc32Result & 0x000000FF)];
      }
      bytesRead = stream.Read(buffer, 0, BUFFER_SIZE);
    }
    return ~crc32Result;
  }

  public uint GetCrc32(string text)
  {
    // Works on UTF-16 chars rather than encoded bytes, each char counted by its low byte, so the
    // result matches the stream overload only for text whose chars are all below 256.
    uint crc32Result = 0xFFFFFFFF;

    for (int i = 0; i < text.Length; i++)
    {
      crc32Result = (crc32Result >> 8) ^ crc32Table[(text[i] ^ crc32Result) & 0x000000FF];
    }
    return ~crc32Result;
  }
}
