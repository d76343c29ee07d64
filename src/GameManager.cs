/*
 * Runs a turn-based dance duel in which two players alternate, each repeating the shared sequence
 * and then adding one arrow key of their own. GameLoop chains RoundStarting, RoundPlaying and
 * RoundEnding; RoundPlaying alternates PlayerDancing between the players, and PlayerDancing pairs
 * readPlayerMove, which sets playerInput, with handlePlayerMove, which records it and plays
 * feedback. A wrong key sets that player's power to 0, and PlayerLost then reloads scene 0. On
 * player2's turn an AI takes over after five idle seconds unless player2 has pressed a key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public GameObject player1;
    public GameObject player2;
    public GameObject logo;
    /// <summary>
    /// Filled in Start so RoundPlaying can check each player's power after their turn.
    /// </summary>
    Dictionary<GameObject, PlayerValues> playerValues;

    public AudioClip[] cowSounds;

    public GameObject arrowPrefab;
    public Sprite[] arrows;


    void Start()
    {
        //Initialize all of the players
        playerValues = new Dictionary<GameObject, PlayerValues>();
        playerValues[player1] = player1.GetComponent<PlayerValues>();
        playerValues[player2] = player2.GetComponent<PlayerValues>();
        StartCoroutine(GameLoop());
    }

    /// <summary>
    /// Written by readPlayerMove and consumed by handlePlayerMove, which PlayerDancing runs right
    /// after it.
    /// </summary>
    KeyCode playerInput;
    /// <summary>
    /// Set once player2 stays idle past the takeover point; nothing here sets it back to false.
    /// </summary>
    bool useAI = false;
    /// <summary>
    /// Keys entered in the current turn; replaced by a new empty list when the turn ends.
    /// </summary>
    public List<KeyCode> currentDance = new List<KeyCode>();
    /// <summary>
    /// The sequence both players must copy; each finished turn appends one key, the last one
    /// entered.
    /// </summary>
    public List<KeyCode> lastDance = new List<KeyCode>();

    /// <summary>
    /// Cleared by any key press during player2's turn, after which the AI can no longer take over.
    /// </summary>
    bool allowAI = true;

    IEnumerator GameLoop()
    {
        yield return StartCoroutine(RoundStarting());
        yield return StartCoroutine(RoundPlaying());
        yield return StartCoroutine(RoundEnding());
    }

    IEnumerator RoundStarting()
    {
        // Places both players off to the sides, then slides them in over two seconds; the
        // coroutine does not wait for the slides to finish.
        player1.transform.localPosition = new Vector3(-15, player1.transform.localPosition.y);
        player1.transform.DOLocalMoveX(-6.7f, 2);
        player2.transform.localPosition = new Vector3(12, player2.transform.localPosition.y);
        player2.transform.DOLocalMoveX(4, 2);

        yield return null;
    }
    IEnumerator RoundPlaying()
    {
        float speed = 2;

        while (true)
        {
            // The first turn, with lastDance still empty, starts the swap at once; later turns
            // start it one second late.
            float delay = lastDance.Count > 0 ? 1 : 0;
            // Makes player1 larger and lower and player2 smaller and higher for player1's turn;
            // the matching block before player2's turn reverses this.
            player1.transform.DOScale(0.4f, speed).SetDelay(delay);
            player2.transform.DOScale(0.25f, speed).SetDelay(delay);
            player1.transform.DOLocalMoveY(-1.6f, speed).SetDelay(delay);
            player2.transform.DOLocalMoveY(-0.6f, speed).SetDelay(delay);

            yield return new WaitForSeconds(1);

            // Drops the logo in from above; readPlayerMove sends it back up on the first key press
            // or AI move.
            logo.transform.localPosition = new Vector3(-7, 10);
            logo.transform.DOLocalMoveY(2.5f, 1f);

            yield return StartCoroutine(PlayerDancing(player1));

            //Check Win/loss conditions

            if (playerValues[player1].power <= 0)
            {
                yield return StartCoroutine(PlayerLost(player1));

                //End the game
                break;
            }

            player1.transform.DOScale(0.25f, speed).SetDelay(1);
            player2.transform.DOScale(0.4f, speed).SetDelay(1);
            player1.transform.DOLocalMoveY(-0.6f, speed).SetDelay(1);
            player2.transform.DOLocalMoveY(-1.6f, speed).SetDelay(1);

            yield return new WaitForSeconds(1);
            logo.transform.localPosition = new Vector3(7, 10);
            logo.transform.DOLocalMoveY(2.5f, 1f);

            yield return StartCoroutine(PlayerDancing(player2));
            if (playerValues[player2].power <= 0)
            {
                yield return StartCoroutine(PlayerLost(player2));

                //End the game
                break;
            }

        }
    }

    IEnumerator RoundEnding()
    {
        yield return new WaitForSeconds(1);
    }

    IEnumerator PlayerDancing(GameObject player)
    {
        //Read until we answer
        while (!isSequenceDone())
        {
            yield return StartCoroutine(readPlayerMove(player));
            yield return StartCoroutine(handlePlayerMove(player));

            // Skipped on the first turn, when there is nothing to copy; a mismatch sets power to 0
            // and ends the turn at once, which RoundPlaying treats as a loss.
            if (lastDance.Count > 0 && !isKeyValid())
            {
                playerValues[player].power = 0;
                break;
            }
        }

        // Only the final key is added, since after a successful turn the earlier keys already
        // equal lastDance.
        lastDance.Add(currentDance[currentDance.Count - 1]);
        currentDance = new List<KeyCode>();

        // Hands the new length to the object named CloudGenerator, whose clouds darken and slow as
        // it grows.
        GameObject.Find("CloudGenerator").GetComponent<CloudGenerator>().sequenceLength = lastDance.Count;
    }
    /// <summary>
    /// Compares the newest key with the same position in lastDance; once currentDance is longer
    /// than lastDance the key is free. Example: lastDance [Left, Up] and currentDance [Left, Down]
    /// compare Up with Down and fail.
    /// </summary>
    bool isKeyValid()
    {
        return currentDance.Count > lastDance.Count || lastDance[currentDance.Count - 1] == currentDance[currentDance.Count - 1];
    }
    bool isSequenceDone()
    {
        return currentDance.Count == lastDance.Count + 1;
    }
    /// <summary>
    /// Shows Lightning for 0.2 s, swaps Body for CowStruck and its sound, waits 3.2 s more, then
    /// reloads scene 0, which restarts the whole game.
    /// </summary>
    IEnumerator PlayerLost(GameObject player)
    {
        Debug.Log(player.name + " Lost");

        //Lightning
        player.transform.Find("Lightning").GetComponent<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(0.2f);

        player.transform.Find("Body").GetComponent<SpriteRenderer>().enabled = false;
        player.transform.Find("CowStruck").GetComponent<SpriteRenderer>().enabled = true;

        player.transform.Find("CowStruck").GetComponent<AudioSource>().PlayScheduled(0);

        yield return new WaitForSeconds(0.2f);
        player.transform.Find("Lightning").GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(3f);

        SceneManager.LoadScene(0);
    }
    IEnumerator readPlayerMove(GameObject player)
    {

        // Measured from the start of each read, so every move gets its own five seconds; only
        // player2 can be handed to the AI.
        float aiTakeOverPoint = Time.time + 5;

        //Read what the player is pressing
        while (true)
        {
            if (allowAI && player == player2 && !useAI && Time.time > aiTakeOverPoint)
            {
                useAI = true;
                Debug.Log("Switching to AI");
            }

            if (player == player2 && useAI)
            {
                logo.transform.DOLocalMoveY(10, 0.5f);
                //AI DECIDE

                if (currentDance.Count < lastDance.Count)
                    playerInput = lastDance[currentDance.Count];
                else
                {
                    // The integer Random.Range excludes its upper bound, so 0 to 3 map onto the
                    // four arrows.
                    switch (Random.Range(0, 4))
                    {
                        case 0:
                            playerInput = KeyCode.LeftArrow;
                            break;
                        case 1:
                            playerInput = KeyCode.RightArrow;
                            break;
                        case 2:
                            playerInput = KeyCode.UpArrow;
                            break;
                        case 3:
                            playerInput = KeyCode.DownArrow;
                            break;
                    }
                }

                // Paces AI moves at one per second.
                yield return new WaitForSeconds(1);
                break;
            }
            else
            {
                // Any key hides the logo; on player2's turn it also disables the AI takeover.
                if (Input.anyKeyDown)
                {
                    if (player == player2)
                    {
                        allowAI = false;
                    }
                    logo.transform.DOLocalMoveY(10, 0.5f);
                }

                // Escape quits; otherwise the first arrow pressed this frame ends the read, and
                // other keys are ignored.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Application.Quit();
                }
                //HUMAN READS MOVEMENT
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    playerInput = KeyCode.LeftArrow;
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    playerInput = KeyCode.RightArrow;
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    playerInput = KeyCode.UpArrow;
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    playerInput = KeyCode.DownArrow;
                    break;
                }
            }

            // Polls once per frame until a move is chosen.
            yield return null;
        }
    }

    IEnumerator handlePlayerMove(GameObject player)
    {
        currentDance.Add(playerInput);

        string animation = string.Empty;
        int audioIdx = 0;
        ArrowAnimation.Direction direction = ArrowAnimation.Direction.Down;
        // audioIdx picks both the sound and the arrow sprite, so cowSounds and arrows need at
        // least four entries in Left, Right, Up, Down order.
        switch (playerInput)
        {
            case KeyCode.LeftArrow:
                animation = "DanceLeft";
                audioIdx = 0;
                direction = ArrowAnimation.Direction.Left;
                break;
            case KeyCode.RightArrow:
                animation = "DanceRight";
                audioIdx = 1;
                direction = ArrowAnimation.Direction.Right;
                break;
            case KeyCode.UpArrow:
                animation = "DanceUp";
                audioIdx = 2;
                direction = ArrowAnimation.Direction.Up;
                break;
            case KeyCode.DownArrow:
                animation = "DanceDown";
                audioIdx = 3;
                direction = ArrowAnimation.Direction.Down;
                break;
            default:
                break;
        }

        player.GetComponentInChildren<Animator>().SetTrigger(animation);
        player.GetComponent<AudioSource>().PlayOneShot(cowSounds[audioIdx]);

        GameObject arrow = Instantiate(arrowPrefab);
        arrow.GetComponent<SpriteRenderer>().sprite = arrows[audioIdx];
        // Places the arrow 1.5 units right of the player; setting direction here precedes
        // ArrowAnimation.Start, which runs on a later frame and reads it.
        arrow.transform.position = new Vector3(player.transform.position.x + 1.5f, player.transform.position.y, player.transform.position.z);
        arrow.GetComponent<ArrowAnimation>().direction = direction;

        yield return null;
    }
}
