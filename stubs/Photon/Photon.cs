// Stand-in for the Photon Unity Networking client's types: Photon.MonoBehaviour, PunBehaviour,
// PhotonView, PhotonStream, PhotonPlayer, Room and the callback interfaces.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The PhotonView on this object or its nearest parent.</summary>
        public PhotonView photonView { get { return GetComponentInParent<PhotonView>(); } }
    }

    /// <summary>Photon calls these by name on every active behaviour.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnJoinedRoom() { }
    }
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}

public struct PhotonMessageInfo { }

public class PhotonStream
{
    internal readonly List<object> values = new List<object>();
    int next;

    public bool isWriting { get; internal set; }

    public void SendNext(object value) { values.Add(value); }
    public object ReceiveNext() { return values[next++]; }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; internal set; }
}

public class Room
{
    internal readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    public int PlayerCount { get { return players.Count; } }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    /// <summary>The owner's actor number; 0 for a view placed in a scene.</summary>
    public int ownerId;
    public List<Component> ObservedComponents = new List<Component>();

    public bool isMine { get { return ownerId == 0 || ownerId == PhotonNetwork.player.ID; } }
    public PhotonPlayer owner { get { return PhotonNetwork.Owner(ownerId); } }

    void Awake()
    {
        PhotonNetwork.TakeInstantiation(this);
    }
}
