using System.Collections.Generic;

/// <summary>
/// Server record of one player's progress and help requests.
/// </summary>
public class ServerEntity
{

    public string sid;
    public Petition petition;
    public Received received;
    public Sended sended;
    public struct Level
    {
        /// <summary>
        /// Набранное количество очков на уровне
        /// </summary>  
        public long scores;
        /// <summary>
        /// Количиство полученных звезд
        /// </summary>
        public int stars;
    }
    public struct Petition
    {
        /// <summary>
        /// Запрос жизней
        /// </summary> 
        public bool life;
        /// <summary>
        /// Запрос эпизода
        /// </summary> 
        public bool episode;
    }
    public struct Received
    {
        /// <summary>
        /// Жизни
        /// </summary>
        public bool life;
        /// <summary>
        /// Бустеры
        /// </summary>
        public List<int> boosters;
    }
    public struct Sended
    {
        /// <summary>
        /// Жизни
        /// </summary>
        public bool life;
        /// <summary>
        /// Бустеры
        /// </summary>
        public List<int> boosters;
    }
    public List<int> episodes = new List<int>();
    public List<Level> levelsHistory = new List<Level>();    
}
