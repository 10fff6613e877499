namespace ElneRex.UI
{
	// Answers the Android back key (cButton); returns whether it handled it
	public interface IUIBackButtonListener
	{
		bool BackButtonPressed();
	}
}
