using UnityEngine;

/// <summary>
/// Button hooks for the menu; they go through GameManager.Instance, so that object must exist
/// first.
/// </summary>
public class MenuHandler : MonoBehaviour
{
	public void Exit()
	{
		GameManager.Instance.ExitGame();
	}

	public void Game()
	{
		GameManager.Instance.StartGame();
	}
}
