/*
 * Declares an empty StructDefine class and GameTitleItem, a game id and name pair filled by its
 * constructor.
 */
namespace Zenterix
{
    public class StructDefine
    {

    }

    public class GameTitleItem
    {
        public GameTitleItem(int id, string game)
        {
            GameID = id; GameName = game;
        }
        public int GameID { get; set; }

        public string GameName { get; set; }
    }


}
