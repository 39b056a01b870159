// Stands in for the engine's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms): a plain stand-in;
// no player signs in and reports go nowhere.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        IAchievement CreateAchievement();
    }

    internal sealed class LocalUser : ILocalUser
    {
        public string id => "";
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback(false);
    }

    internal sealed class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public void ReportProgress(Action<bool> callback) => callback(false);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Callbacks here run at once, before the call returns, and always with false, while the
    /// engine's Game Center platform answers later from the service.
    /// </summary>
    public class GameCenterPlatform : ISocialPlatform
    {
        readonly ILocalUser _user = new LocalUser();
        public ILocalUser localUser => _user;
        public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public IAchievement CreateAchievement() => new Achievement();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new SocialPlatforms.GameCenter.GameCenterPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static IAchievement CreateAchievement() => Active.CreateAchievement();
    }
}
