using System.Linq;

namespace GameSettings
{
    public static class BallProperties
    {
        public static _BallProperties._BallData[] balls { get { return _GameSettings.Data.ballProperties.balls; } }

        /// <summary>
        /// Null when no ball has that ID.
        /// </summary>
        public static _BallProperties._BallData GetBallByID(int id)
        {
            return balls.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// Null when no ball has that name.
        /// </summary>
        public static _BallProperties._BallData GetBallByName(string name)
        {
            return balls.FirstOrDefault(x => x.name == name);
        }
    }
}
