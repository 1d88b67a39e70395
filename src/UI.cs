/*
 * Shows the win or lose screen when the Keypad or Enemy static events fire, slowing time to a
 * tenth, and reloads scene 0 when Space is pressed. It also reveals the code one digit at a time:
 * the static RevealDigit records the next digit of Keypad's code, and the next Update puts that
 * digit's sprite into the matching slot of the DigitsPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI : MonoBehaviour
{
    public static GameObject winScreen = null;
    public Text[] DisplayableDigits;
    public static GameObject loseScreen;
    private static int currentReveal;
    private bool gameOver;
    private static int NumToChangeTo = 0;
    private int numOfKeys = 0;
    public Sprite[] DigitImages;
    private static int[] correctCombination;
    private bool overlay = true;

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale persists across scene loads, so without this reset the 0.1 set by a win
        // or loss would carry into the reloaded scene.
        Time.timeScale = 1;

        //loadUIElements
        foreach (Transform tr in transform)
        {
            if (tr.name.Equals("Lose Screen"))
            {
                loseScreen = tr.gameObject;
            }
            else if (tr.name.Equals("Win Screen"))
            {
                winScreen = tr.gameObject;
            }
        }
        // This is the same array object as Keypad's, so digits that Keypad.Start writes later are
        // visible here.
        correctCombination = Keypad.correctCombination;
        gameOver = false;
        winScreen.SetActive(false);
        loseScreen.SetActive(false);

        Enemy.OnPlayerDeath += LoseScreen;
        Keypad.CombinationGuessed += WinScreen;
    }


    void Update()
    {
        // Zero means no digit is pending, which works because code digits run from 1 to 9. With
        // currentReveal at 0 and a next digit of 7, DigitsImg1 gets DigitImages[7].
        if (NumToChangeTo != 0)
        {
            GameObject digitsPanel = GameObject.FindGameObjectWithTag("DigitsPanel");
            foreach (Transform tr in digitsPanel.transform)
            {
                if (tr.name.Equals("DigitsImg" + (currentReveal + 1)))
                {
                    tr.GetComponent<Image>().sprite = DigitImages[NumToChangeTo];
                }
            }
            currentReveal++;
            NumToChangeTo = 0;
        }
        if (gameOver)
        {
            CheckInputs();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            WinScreen();
        }


    }
    void WinScreen()
    {
        Time.timeScale = .10f;
        winScreen.SetActive(true);
        gameOver = true;
        Keypad.CombinationGuessed -= WinScreen;
    }

    void LoseScreen()
    {
        Time.timeScale = .10f;
        loseScreen.SetActive(true);
        gameOver = true;
        Enemy.OnPlayerDeath -= LoseScreen;
    }

    // Whichever handler did not fire is still on its static event.
    void OnDestroy()
    {
        Enemy.OnPlayerDeath -= LoseScreen;
        Keypad.CombinationGuessed -= WinScreen;
    }

    void CheckInputs()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (loseScreen)
            {
                loseScreen.SetActive(false);
            }
            if (winScreen)
            {
                winScreen.SetActive(false);
            }
            for (int i = 0; i < DisplayableDigits.Length; i++)
            {
                Destroy(DisplayableDigits[i]);
            }
            for (int i = 0; i < 4; i++)
            {
                Destroy(DisplayableDigits[i]);
            }
            gameOver = false;
            // Static fields outlive the scene, so these counters are reset before the reload.
            currentReveal = 0;
            NumToChangeTo = 0;
            SceneManager.LoadScene(0);
        }
    }
    public static void RevealDigit()
    {
        Debug.Log("Current Revield: " + currentReveal);
        NumToChangeTo = correctCombination[currentReveal];
    }
}
