using UnityEngine;

/// <summary>
/// The score server's session that Server_Miririo holds in its inspector field mJFsocket: a TCP
/// protobuf session to the score server at its inspector address and port.
/// </summary>
public class JFSocket : Project.Net.NetworkInstance
{
}
