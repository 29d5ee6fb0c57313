using UnityEngine;

/// <summary>
/// The channel server's socket client that Server_Miririo holds in its inspector field mJFsocket.
/// </summary>
public class JFSocket : MonoBehaviour
{
}
