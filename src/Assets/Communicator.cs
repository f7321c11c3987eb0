/*
 * Moves or rotates this object according to commands received over UDP on the machine's own IPv4
 * address. Start binds local port 8889, aims at port 8888 and starts a background thread that
 * sends one packet and then blocks receiving. A matching command stores "Roate" in receivedAction
 * under locker. Update copies that value each frame and sends a fixed packet every 5000 frames.
 * OnDestroy closes the socket, which ends the thread.
 */
using System;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class Communicator : MonoBehaviour
{
    Socket client;
    EndPoint point;
    int cnt;
    


    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Starting...");
        var host = "";
        client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        IPHostEntry Hent = Dns.GetHostEntry(Dns.GetHostName());
        // When several IPv4 addresses exist, the last one in the list is used for both the bind
        // and the destination.
        for (int i = 0; i < Hent.AddressList.Length; i++)
        {
            if (Hent.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
            {
                host = Hent.AddressList[i].ToString();
            }
        }
        Debug.Log(host);
        client.Bind(new IPEndPoint(IPAddress.Parse(host), 8889));
        point = new IPEndPoint(IPAddress.Parse(host), 8888);
        // The thread starts only after Bind and point are set, because it sends to point at once.
        Thread networkThread = new Thread(new ThreadStart(this.CommunicatorThread));
        networkThread.Start();
    }

    /// <summary>
    /// Only the network thread writes this and only Update reads it, both under locker.
    /// </summary>
    private string receivedAction = "Stop";

    private static object locker = new object();

    private string action = "Stop";

    // Update is called once per frame
    void Update()
    {
        lock (locker)
        {
            // Copying under the lock lets the checks below use a stable local value without
            // holding the lock.
            action = receivedAction;
        }

        if (action == "MoveUp")
        {
            this.transform.Translate(Vector3.up * 0.01f, Space.World);
        }
        else if (action == "MoveDown")
        {
            this.transform.Translate(Vector3.down * 0.01f, Space.World);
        }
        else if (action == "Roate")
        {
            this.transform.Rotate(Vector3.up * 1.0f, Space.Self);
        }

        
        
        // Counts frames, so the packet goes out once per 5000 frames and its rate follows the
        // frame rate.
        cnt += 1;

        byte[] message = new byte[100];
        message[0] = 0x43;
        message[1] = 1;
        message[2] = 0x00;
        message[3] = 0x00;
        message[4] = 0x00;
        message[5] = 0x00;
        message[6] = 0x00;
        message[7] = 0x34;
        message[8] = 0xf8;

        if (cnt >= 5000)
        {
            Debug.Log("cnt reach 5000...");
            client.SendTo(message, point);
            cnt = 0;
        }
    }

    void OnDestroy()
    {
        client?.Close();
    }

    public void CommunicatorThread()
    {
        byte[] message = new byte[100];
        message[0] = 0x53;
        message[1] = 0x00;
        message[2] = 0x00;
        message[3] = 0x00;
        message[4] = 0x00;
        message[5] = 0x00;
        message[6] = 0x00;

        client.SendTo(message, point);
        Debug.Log("SetupReady sent");

        while (true)
        {
            EndPoint remotepoint = new IPEndPoint(IPAddress.Any, 0);
            byte[] data = new byte[1024];
            try
            {
                client.ReceiveFrom(data, ref remotepoint);
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset)
            {
                // A reset error is skipped so the loop keeps listening.
                continue;
            }
            catch (Exception e) when (e is ObjectDisposedException or SocketException { SocketErrorCode: SocketError.Interrupted })
            {
                // Closing the socket in OnDestroy makes ReceiveFrom throw, which ends the thread
                // here.
                return;
            }

            if (data[0] == 0x43)
            {
                // Bytes 1 and 2 form a little-endian id, so 0x01 followed by 0x00 gives 1.
                UInt16 cmd_id = (UInt16)(data[1] | data[2] << 8);
                if (cmd_id == 0x0001)
                {
                    Debug.Log("cmd_id 1");
                    lock (locker)
                    {
                        // Nothing in this class sets it back, so after this command the object
                        // keeps rotating.
                        receivedAction = "Roate";
                    }
                 
                }
            }

           
        }
    }
}
