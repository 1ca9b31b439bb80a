// Stand-in for the OptiTrack NatNet SDK's managed client (NatNetML.dll) and the Motive server it talks
// to: NatNetServer stands for the motion-capture server, which a test or a try starts with its
// rigid-body descriptions and through which it sends frames of rigid bodies to the connected clients.
// Clients connect only to a running server at the address they name.
using System;
using System.Collections.Generic;

namespace NatNetML
{
    public enum ConnectionType { Multicast, Unicast }

    public delegate void FrameReadyEventHandler(FrameOfMocapData data, NatNetClientML client);

    public class ServerDescription
    {
    }

    public class DataDescriptor
    {
        public int type;
    }

    /// <summary>
    /// Rigid-body description; type 1 marks a rigid body.
    /// </summary>
    public class RigidBody : DataDescriptor
    {
        public int ID;
        public string Name;

        public RigidBody()
        {
            type = 1;
        }
    }

    public class RigidBodyData
    {
        public int ID;
        public bool Tracked;
        public float x, y, z;
        public float qx, qy, qz, qw;
    }

    public class FrameOfMocapData
    {
        public int nRigidBodies;
        public RigidBodyData[] RigidBodies;
    }

    public static class NatNetServer
    {
        private static readonly List<NatNetClientML> clients = new List<NatNetClientML>();

        public static string Address { get; private set; }
        public static List<DataDescriptor> DataDescriptions { get; private set; } = new List<DataDescriptor>();

        public static void Start(string address, params DataDescriptor[] dataDescriptions)
        {
            Address = address;
            DataDescriptions = new List<DataDescriptor>(dataDescriptions);
        }

        public static void Stop()
        {
            Address = null;
            lock (clients)
                clients.Clear();
        }

        /// <summary>
        /// Delivers the frame to every connected client, as the server streams each camera frame.
        /// </summary>
        public static void SendFrame(FrameOfMocapData frame)
        {
            NatNetClientML[] receivers;
            lock (clients)
                receivers = clients.ToArray();
            foreach (NatNetClientML client in receivers)
                client.RaiseFrameReady(frame);
        }

        internal static bool Connect(NatNetClientML client, string address)
        {
            lock (clients)
            {
                if (Address == null || address != Address)
                    return false;
                if (!clients.Contains(client))
                    clients.Add(client);
                return true;
            }
        }

        internal static bool IsConnected(NatNetClientML client)
        {
            lock (clients)
                return clients.Contains(client);
        }

        internal static void Disconnect(NatNetClientML client)
        {
            lock (clients)
                clients.Remove(client);
        }
    }

    public class NatNetClientML
    {
        public class ConnectParams
        {
            public ConnectionType ConnectionType;
            public string ServerAddress;
            public string LocalAddress;
        }

        public event FrameReadyEventHandler OnFrameReady;

        /// <summary>
        /// Returns 0 on success.
        /// </summary>
        public int Connect(ConnectParams connectParams)
        {
            return NatNetServer.Connect(this, connectParams.ServerAddress) ? 0 : 1;
        }

        /// <summary>
        /// Returns 0 when connected to a server.
        /// </summary>
        public int GetServerDescription(ServerDescription serverDescription)
        {
            return NatNetServer.IsConnected(this) ? 0 : 1;
        }

        public bool GetDataDescriptions(ref List<DataDescriptor> dataDescriptions)
        {
            if (!NatNetServer.IsConnected(this))
                return false;
            dataDescriptions = new List<DataDescriptor>(NatNetServer.DataDescriptions);
            return true;
        }

        public void Disconnect()
        {
            NatNetServer.Disconnect(this);
        }

        internal void RaiseFrameReady(FrameOfMocapData frame)
        {
            OnFrameReady?.Invoke(frame, this);
        }
    }
}
