/*
 * Starts the app and gives its window the game page as content.
 */
using PenguinBat;

namespace PenguinBat;

public partial class App : Application
{
	public App()
	{
		InitializeComponent();
	}

	protected override Window CreateWindow(IActivationState? activationState)
	{
		return new Window(new MainPage());
	}
}
