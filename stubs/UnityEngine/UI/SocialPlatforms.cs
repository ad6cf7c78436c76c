// Stand-in of the Unity engine: UnityEngine.SocialPlatforms interfaces, and the namespaces src/ only names in a using.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { }
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface ISocialPlatform { }
}

namespace UnityEngine.SocialPlatforms.GameCenter { internal class Placeholder { } }

namespace UnityEngine.SceneManagement { internal class Placeholder { } }
