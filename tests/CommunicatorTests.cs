/*
 * Tests drive one Communicator over UDP through a shared fixture that binds port 8888, calls Start
 * by reflection and records the endpoint of the first datagram it gets. Each test sends datagrams
 * to that endpoint and calls Update, checking the turn or the periodic status datagram.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

// The ports are fixed: one started Communicator serves every test; destroying it frees 8889 and ends its thread.
public class StartedRover : System.IDisposable
{
    public readonly Communicator script = new Communicator();
    public readonly UdpClient peer = new UdpClient(8888);
    public readonly byte[] setupReady;
    public IPEndPoint script8889;
    public int frames;

    public StartedRover()
    {
        peer.Client.ReceiveTimeout = 5000;
        Call("Start");
        // Blocks for at most 5000 ms, and a SocketException here fails the fixture.
        setupReady = peer.Receive(ref script8889);
    }

    public void Call(string method) =>
        typeof(Communicator).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(script, null);

    public void Update()
    {
        Call("Update");
        frames++;
    }

    public void Dispose()
    {
        Call("OnDestroy");
        // Binding 8889 again throws if OnDestroy left the port held.
        new UdpClient(script8889).Dispose();
    }
}

public class CommunicatorTests(StartedRover rover) : IClassFixture<StartedRover>
{
    [Fact]
    public void StartSendsSetupReadyFromPort8889()
    {
        Assert.Equal(8889, rover.script8889.Port);
        Assert.Equal([0x53, .. new byte[99]], rover.setupReady);
    }

    float TurnAfter(byte[] datagram)
    {
        rover.peer.Send(datagram, rover.script8889);
        // The pause lets the datagram arrive before the single Update reads it.
        Thread.Sleep(300);
        var before = rover.script.transform.eulerAngles.y;
        rover.Update();
        return rover.script.transform.eulerAngles.y - before;
    }

    [Fact]
    public void OnlyCommand1TurnsTheRover()
    {
        Assert.Equal(0, TurnAfter([0x43, 0x02, 0x00]));
        Assert.Equal(1, TurnAfter([0x43, 0x01, 0x00]));
    }

    [Fact]
    public void Every5000thUpdateSendsStatus()
    {
        IPEndPoint from = null;
        rover.peer.Client.ReceiveTimeout = 500;
        while (rover.frames % 5000 != 4999) rover.Update();
        // The frames count is shared across tests, so at 4999 no status may have come within 500
        // ms.
        Assert.Throws<SocketException>(() => rover.peer.Receive(ref from));
        rover.Update();
        Assert.Equal([0x43, 1, 0, 0, 0, 0, 0, 0x34, 0xf8, .. new byte[91]], rover.peer.Receive(ref from));
    }
}
