using System.Collections.Generic;

/// <summary>
/// Key/value object of server replies and requests: an AMF object decodes to one, and each
/// request is built as one.
/// </summary>
public class ASObject : Dictionary<string, object>
{
}
