/*
 * Switches by keyboard between a main menu panel and an instructions panel: P opens the
 * instructions, Space loads the scene at build index 1, and Backspace returns from the
 * instructions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject instructions;
    private bool instructionsActive;
    private bool menuActive = true;

    private void Update()
    {
        CheckInput();
    }

    void CheckInput()
    {
        if (menuActive)
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                InstructionsScreen();
            }
            else if (Input.GetKeyDown(KeyCode.Space))
            {
                SceneManager.LoadScene(1);
            }
        }
        // MenuScreen and InstructionsScreen always set the two flags to opposite values, so each
        // key works only on its own screen.
        if (instructionsActive)
        {
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                MenuScreen();
            }
        }
    }

    void MenuScreen()
    {
        instructions.SetActive(false);
        mainMenu.SetActive(true);
        instructionsActive = false;
        menuActive = true;
    }

    void InstructionsScreen()
    {
        instructions.SetActive(true);
        mainMenu.SetActive(false);
        instructionsActive = true;
        menuActive = false;
    }
}
