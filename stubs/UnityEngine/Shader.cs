// Stand-in for the Unity engine: Shader, known by name only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

		// Every name is found (a blank shader of that name), as the player's built-in shaders would be.
		public static Shader Find(string name)
		{
			Shader s;
			if (!sShaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				sShaders[name] = s;
			}
			return s;
		}
	}
}
