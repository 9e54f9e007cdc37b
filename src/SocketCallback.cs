/// <summary>
/// Reply handler of a socket command: the server reply and the request it answers.
/// </summary>
public delegate void SocketCallback(ASObject response, ASObject request);
