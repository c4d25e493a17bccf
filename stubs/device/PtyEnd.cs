// Device stand-in: the stand-in's end of a pty pair (a unit's cable, or the dongle). A thread reads
// it into a queue that Loop takes the bytes from; Send writes.
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

public abstract class PtyEnd
{
    protected readonly string path;
    readonly BlockingCollection<int> bytes = new BlockingCollection<int>();
    FileStream output;

    protected PtyEnd(string path)
    {
        this.path = path;
    }

    public void Start()
    {
        var input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
        output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
        new Thread(() =>
        {
            byte[] buffer = new byte[4096];
            try
            {
                for (int n; (n = input.Read(buffer, 0, buffer.Length)) > 0; )
                    for (int i = 0; i < n; i++)
                        bytes.Add(buffer[i]);
            }
            catch (IOException e)
            {
                Log.Line(Path.GetFileName(path) + ": closed (" + e.Message + ")");
            }
        }) { IsBackground = true }.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    protected abstract void Loop();

    // The next byte, or -1 when none came within timeoutMs.
    protected int Next(int timeoutMs)
    {
        int b;
        return bytes.TryTake(out b, timeoutMs) ? b : -1;
    }

    protected void Send(byte[] data)
    {
        if (data == null)
            return;
        output.Write(data, 0, data.Length);
        output.Flush();
    }
}
