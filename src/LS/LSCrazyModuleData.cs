/*
 * Restores three daily crazy-mode entries when loading on a new day.
 */
namespace LS
{
    public class LSCrazyModuleData : LSModuleDataBase
    {
        public int leftEnterCount = 3;
		
		public void OnInitDocData()
		{
			if (!LSAccountModule.Inst.isLoginSameDay)
            {
				leftEnterCount = 3;
			}
		}
    }
}
