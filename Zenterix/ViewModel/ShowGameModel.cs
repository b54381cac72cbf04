using System.Threading.Tasks;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// The game page's list (ShowGameView, one shared instance): a game's live list as
    /// GameCategoryModel pages it.
    /// </summary>
    public class ShowGameModel : GameCategoryModel
    {
        static ShowGameModel _instance;

        public static ShowGameModel Instance()
        {
            return _instance ?? (_instance = new ShowGameModel());
        }

        public Task reqData(int gameId, bool bForce)
        {
            return reqData(gameId, 60, bForce);
        }
    }
}
