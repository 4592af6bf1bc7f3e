using System;

namespace Shield.Login
{
    /// <summary>
    /// Sign-in to the platform's game service (Google Play, Game Center) before the game login.
    /// </summary>
    public abstract class PlatformLogin
    {
        public bool isSucceedAuth { get; set; }

        /// <summary>Called after the sign-in attempt ends, whatever its outcome.</summary>
        public Action enableScreenDelegate = delegate { };

        public abstract void Initialize();

        /// <summary>Signs in; successCall or failureCall (either may be null) runs after.</summary>
        public abstract void Authenticate(Action successCall, Action failureCall);
    }
}
