using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Represents the dialogue system, loading text from a DialogueSO and displaying each sentence using a coroutine.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshProUGUI dialogueText;   // TMP text to display dialogue
    /// <summary>
    /// Shown only once a sentence is fully typed in manual mode; OnNextButtonPressed hides it
    /// again.
    /// </summary>
    [SerializeField] private GameObject nextButton;          // Button to show the next sentence
    [SerializeField] private DialogueSO dialogueSO;          // Scriptable object storing sentences & settings
    [SerializeField] private Image spriteImage;              // Optional image to show character/sprite
    [SerializeField] private Animator animator;              // Optional animator to show the character/sprite

    [Header("Settings")]
    [SerializeField] private bool autoAdvance;
    /// <summary>
    /// When true, the player is frozen while dialogue starts and PlayerCanMove restores speed 10.
    /// </summary>
    [SerializeField] private bool canPlayerPaused;

    [Header("End Dialogue Actions")]
    [SerializeField] private UnityEvent onDialogueEnd;

    private Queue<string> sentences;          // Queue of sentences to display in order
    private Coroutine typingCoroutine;        // Reference to the running typing coroutine
    private bool isTyping;                    // Tracks whether we are currently typing
    private string currentSentence;           // Tracks the sentence currently being typed

    /// <summary>
    /// Unity's Start function called on the frame the script is enabled.
    /// </summary>
    void Start()
    {
        sentences = new Queue<string>();
        // Must run after the queue exists; StartDialogue clears and refills it.
        StartDialogue();
        ApplySO();
    }


    /// <summary>
    /// Applies the SO(sprite e animator).
    /// </summary>
    private void ApplySO()
    {
        if (animator != null)
        {
            animator.runtimeAnimatorController = dialogueSO.anim;
        }

        if (spriteImage != null)
        {
            spriteImage.sprite = dialogueSO.sprite;
        }
       
    }

    /// <summary>
    /// Starts a new dialogue by filling the queue with the SO's localized sentences.
    /// </summary>
    public void StartDialogue()
    {
        string currentLanguage = LocalizationManager.Instance.GetCurrentLanguage();
        List<string> localizedSentences = dialogueSO.GetLocalizedSentences(currentLanguage);

        sentences.Clear();
        foreach (string sentence in localizedSentences)
        {
            sentences.Enqueue(sentence);
        }

        // Freezes the player before the first sentence appears, and only when canPlayerPaused is
        // set.
        PlayerStoped();
        DisplayNextSentence();
    }

    /// <summary>
    /// Displays the next sentence in the queue. If empty, ends the cutscene.
    /// </summary>
    public void DisplayNextSentence()
    {
        // An empty queue, including a language with no sentences and no English fallback, ends the
        // dialogue at once and fires onDialogueEnd.
        if (sentences.Count == 0)
        {
            EndCutscene();
            return;
        }



        currentSentence = sentences.Dequeue();

        // Stop any existing coroutine before starting a new one
        if (typingCoroutine != null)
        {
            StopCoroutine(typingCoroutine);
        }

        // Start coroutine to type out the sentence letter by letter
        typingCoroutine = StartCoroutine(TypeSentence(currentSentence));
    }

    /// <summary>
    /// Types the sentence one character at a time into the dialogue text.
    /// </summary>
    /// <param name="sentence">The sentence to type.</param>
    private IEnumerator TypeSentence(string sentence)
    {
        dialogueText.text = "";
        isTyping = true;

        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            // Roughly 22 characters per second; a 45-character line takes about 2 seconds.
            yield return new WaitForSeconds(0.045f);

            // Allow player to skip typing by pressing spacebar or mouse click
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                dialogueText.text = sentence;  // Show the full sentence immediately
                break;
            }
        }

        isTyping = false;

        // Automatically advance after a short wait if enabled
        if (autoAdvance)
        {
            // With autoAdvance on, each line stays for one second after it is complete, then the
            // next one starts; the last one fires onDialogueEnd.
            yield return new WaitForSeconds(1f);
            DisplayNextSentence();
        }
        else
        {
            // otherwise show the "next" button
            if (nextButton != null)
                nextButton.SetActive(true);
        }
    }

    /// <summary>
    /// Unity's Update function called once per frame.
    /// </summary>
    void Update()
    {
        // Allow manual skip if not auto-advancing
        if (!autoAdvance)
        {
            // Skipping here stops the coroutine, so the button is shown directly, as TypeSentence
            // would have done.
            if (isTyping && (InputManager.GetActionInput() || Input.GetMouseButtonDown(0)))
            {
                // Instantly complete the current sentence
                dialogueText.text = currentSentence;
                StopCoroutine(typingCoroutine);

                isTyping = false;
                nextButton.SetActive(true);
            }

            // Runs every frame in manual mode, so gamepad focus stays on the next button and the
            // menu is cleared for mouse users.
            OnSetSelectedNextButton();
        }
    }

   


    /// <summary>
    /// Handles the selection of the "next" button for gamepad input.
    /// </summary>
    private void OnSetSelectedNextButton()
    {
        if (MenuManager.Instance.OnGamepad)
        {
            MenuManager.Instance.OnSetSelected(nextButton);
        }
        else
        {
            MenuManager.Instance.OnNullMenu();
        }
    }

    /// <summary>
    /// Ends the cutscene when all dialogue sentences are complete.
    /// </summary>
    private void EndCutscene()
    {

        // Invoke any UnityEvents set in the Inspector for "End Dialogue"
        onDialogueEnd.Invoke();
    }

    /// <summary>
    /// Called when the next button is pressed, advancing to the next line.
    /// </summary>
    public void OnNextButtonPressed()
    {
        // Hiding the button before advancing prevents double presses from skipping a line while
        // the next one types.
        ManagerSound.Instance.PlayAudioClick();
        // Hide the next button until the next sentence finishes typing
        nextButton.SetActive(false);
        DisplayNextSentence();
    }

    /// <summary>
    /// Stops the player from moving.
    /// </summary>
    private void PlayerStoped()
    {
        if (PlayerBehaviour.Instance != null && canPlayerPaused)
        {
            PlayerBehaviour.Instance.SetSpeed(0);
        }
    }

    /// <summary>
    /// Loads a scene by name via the SceneLoader.
    /// </summary>
    /// <param name="scene">The scene name to load.</param>
    public void SceneLoaderLoadScene(string scene)
    {
        SceneLoader.Instance.LoadScene(scene);
    }

    /// <summary>
    /// Activates or deactivates this dialogue's GameObject.
    /// </summary>
    public void OnActiveObject(bool active)
    {
        this.gameObject.SetActive(active);
    }

    /// <summary>
    /// Saves a PlayerPref flag for the tutorial.
    /// </summary>
    public void TutorialSave(string key)
    {
        // Save writes the flag to disk right away, so it survives a crash before the game quits
        // normally.
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Will allow the player to move back to the game
    /// </summary>
    public void PlayerCanMove()
    {
        // Restores a fixed speed of 10 instead of the speed the player had before.
        if(PlayerBehaviour.Instance != null && canPlayerPaused)
            PlayerBehaviour.Instance.SetSpeed(10);
    }


    public void SelectedCardGamePad()
    {
        if(ManagerCards.Instance != null)
        {
            ManagerCards.Instance.OnCardSelectedGamepad();
        }
      
    }
}
