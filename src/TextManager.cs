// Called at the start of each loading-screen draw (LoadingScreen.Draw) to begin the frame's text.
public class TextManager
{
	private static TextManager instance;

	public static TextManager inst
	{
		get
		{
			if (instance == null)
			{
				instance = new TextManager();
			}
			return instance;
		}
	}

	public void InitText()
	{
	}
}
