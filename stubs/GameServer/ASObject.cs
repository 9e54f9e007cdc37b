// Stand-in for the game server: the game's ASObject (src/ASObject.cs) for the linked AMFCoder, kept internal so it never meets the game's own.
using System.Collections.Generic;

class ASObject : Dictionary<string, object>
{
}
