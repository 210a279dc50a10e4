// Stand-in for the Photon PUN networking library: one process stands for the room, so a view's
// copies (the same viewID on other objects) are the other clients. Only the members the game's
// scripts call; Join, Leave and InstantiateRemote are the host's part (a remote client acting).
// Not Photon's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour { }
}

public enum PhotonTargets { All, Others }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public class PhotonPlayer
{
    public int ID { get; }
    public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }
    public PhotonPlayer(int id) { ID = id; }
}

public struct PhotonMessageInfo { }

public class PhotonStream
{
    List<object> data;
    int read;
    public bool isWriting { get; }
    internal PhotonStream(bool writing, List<object> data) { isWriting = writing; this.data = data; }
    public void SendNext(object obj) { data.Add(obj); }
    public object ReceiveNext() { return data[read++]; }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;
    internal bool mine;
    public bool isMine { get { return mine; } }

    /// <summary>Runs the method on every copy of this view.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (PhotonView copy in Engine.Live<PhotonView>())
            if (copy.viewID == viewID && (target == PhotonTargets.All || copy != this))
                Engine.SendAll(copy.gameObject, methodName, parameters);
    }
}

public static class PhotonNetwork
{
    static Dictionary<int, int> lastViewNumber = new Dictionary<int, int>();
    internal static PhotonPlayer masterClient;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(1);
    public static bool offlineMode { get; set; }

    public static bool CreateRoom(string roomName)
    {
        masterClient = player;
        Engine.Broadcast("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom()
    {
        masterClient = null;
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Spawn(prefabName, position, rotation, player, 0);
    }

    /// <summary>Host: another client's object as it arrives here; given a viewID, the copy of that view.</summary>
    public static GameObject InstantiateRemote(string prefabName, PhotonPlayer owner, Vector3 position, Quaternion rotation, int firstViewID = 0)
    {
        return Spawn(prefabName, position, rotation, owner, firstViewID);
    }

    /// <summary>Host: a remote player joins the room.</summary>
    public static PhotonPlayer Join(int id)
    {
        return new PhotonPlayer(id);
    }

    /// <summary>Host: a remote player leaves; their objects go with them.</summary>
    public static void Leave(PhotonPlayer left)
    {
        foreach (PhotonView v in Engine.Live<PhotonView>()) if (v.owner == left && v) UnityEngine.Object.Destroy(v.gameObject);
        Engine.Broadcast("OnPhotonPlayerDisconnected", left);
    }

    // The Resources prefab, copied; its views numbered owner ID * 1000 + n.
    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner, int firstViewID)
    {
        GameObject prefab = (GameObject)Resources.Load(prefabName);
        bool copyOfViews = firstViewID != 0;
        return (GameObject)Engine.Copy(prefab, position, rotation, copy =>
        {
            foreach (PhotonView v in Views(copy))
            {
                if (copyOfViews) v.viewID = firstViewID++;
                else
                {
                    lastViewNumber.TryGetValue(owner.ID, out int n);
                    lastViewNumber[owner.ID] = ++n;
                    v.viewID = owner.ID * 1000 + n;
                }
                v.owner = owner;
                v.mine = owner == player && !copyOfViews;
            }
        });
    }

    static List<PhotonView> Views(GameObject g)
    {
        List<PhotonView> views = new List<PhotonView>(g.GetComponents<PhotonView>());
        foreach (Transform child in g.transform) views.AddRange(Views(child.gameObject));
        return views;
    }

    // Each frame every view that is mine writes, and every other copy of it reads what was written.
    internal static void Tick()
    {
        List<PhotonView> views = Engine.Live<PhotonView>();
        foreach (PhotonView v in views)
        {
            if (!v.isMine || !v) continue;
            List<object> data = new List<object>();
            Engine.SendAll(v.gameObject, "OnPhotonSerializeView", new PhotonStream(true, data), new PhotonMessageInfo());
            foreach (PhotonView copy in views)
                if (copy.viewID == v.viewID && !copy.isMine && copy && data.Count > 0)
                    Engine.SendAll(copy.gameObject, "OnPhotonSerializeView", new PhotonStream(false, data), new PhotonMessageInfo());
        }
    }
}
