/*
 * Generates a random four-digit code at start into a static array that UI reads, and runs the
 * keypad entry screen. Number keys 1 to 9 fill the Text slots from left to right, Backspace clears
 * the last one, Escape clears all of them and hides the keypad, and Space checks the code once
 * four digits are entered. A full match raises the static CombinationGuessed event, and a miss
 * blanks the entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Keypad : MonoBehaviour
{
    /// <summary>
    /// The array is static and created once, so anything holding a reference to it sees the digits
    /// Start writes, whenever Start runs.
    /// </summary>
    public static int[] correctCombination = new int[4];
    public GameObject keypad;
    public Text[] digits;
    /// <summary>
    /// This counts the filled slots and is also the index of the next slot to fill, ranging from 0
    /// to 4.
    /// </summary>
    private int numOfDigitsTyped = 0;
    private bool keypadActive = true;
    private bool digitClicked;
    private int numbersGuessedCorrectly = 0;
    public static event Action CombinationGuessed;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 4; i++)
        {
            // Integer Random.Range excludes its upper bound, so each digit is 1 to 9 and never 0,
            // matching the keys the keypad accepts.
            correctCombination[i] = UnityEngine.Random.Range(1, 10);
            print(correctCombination[i]);
        }
        print("Number of digits generated " + correctCombination.Length);

    }

    // Update is called once per frame
    void Update()
    {
        digitClicked = true;
        if (gameObject.activeSelf)
        {
            // The key checks form a single else-if chain, so at most one key is handled per frame.
            CheckKeypadInputs(20);
        }
        // This runs after input is read, so a fourth digit and Space pressed in the same frame are
        // both accepted.
        if (numOfDigitsTyped == 4 && Input.GetKeyDown(KeyCode.Space))
        {
            CheckForCorrectCombination();
        }
    }

    void CheckKeypadInputs(int buttonPressed)
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "1";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "2";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "3";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "4";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "5";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "6";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "7";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "8";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            if (numOfDigitsTyped < 4)
            {
                digits[numOfDigitsTyped].text = "9";
                numOfDigitsTyped++;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Backspace))
        {
            if (numOfDigitsTyped > 0)
            {
                // The count is decremented first so it points at the last filled slot; with 3
                // digits typed, slot 2 becomes "-".
                numOfDigitsTyped--;
                digits[numOfDigitsTyped].text = "-";
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            for (int i = 0; i < digits.Length; i++)
            {
                numOfDigitsTyped = 0;
                digits[i].text = "-";
            }
            keypad.SetActive(false);
        }
    }

    void ActivateKeypad()
    {
        keypad.SetActive(true);
    }

    void CheckForCorrectCombination()
    {
        numbersGuessedCorrectly = 0;
        for (int i = 0; i < digits.Length; i++)
        {
            // Each slot's text is compared with the digit's ToString, so a blank "-" never
            // matches; typing 3, 5, 5, 1 against a code of 3, 5, 2, 1 scores 3.
            if (digits[i].text == correctCombination[i].ToString())
            {
                numbersGuessedCorrectly++;
            }
        }
        Debug.Log("Correct Numbers " + numbersGuessedCorrectly);
        if (numbersGuessedCorrectly == 4)
        {
            // If nothing is subscribed, nothing happens: the keypad stays open and the typed
            // digits are kept.
            if(CombinationGuessed != null)
            {
                CombinationGuessed();
                keypad.SetActive(false);
            }
        }
        else if (numbersGuessedCorrectly < 4)
        {
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i].text = "-";
                numOfDigitsTyped = 0;
                numbersGuessedCorrectly = 0;
            }
        }
    }
}
