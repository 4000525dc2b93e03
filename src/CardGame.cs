/*
 * Runs a card duel between the player and a randomly playing opponent. Start deals HandSize
 * face-up player cards and HandSize face-down opponent cards, whose kind is kept only in each
 * object's name. A click on a Card-tagged object locks input. The opponent then picks a random
 * card, presentCards moves both cards to the centre and reveals the opponent's face, and
 * BattleOutcome changes the lives. Two coroutines restore and replace the cards after the delay,
 * and input unlocks again. Update caps both lives at 5 and loads the win or loss scene once a life
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CardGame : MonoBehaviour
{
    public int HandSize = 5;
    /// <summary>
    /// Prefabs indexed by card kind 0 to 5. Random.Range(0,6) on ints can return any of these six
    /// indices, so every slot must hold a prefab.
    /// </summary>
    public GameObject[] GoodCards = new GameObject[6];
    public GameObject[] BadCards = new GameObject[6];
    private GameObject[] Hand;
    private GameObject[] OpponentHand; 
    public int CardType;
    public string CardName;
    private int[] MyCards = new int[6];
    private int[] OpponentCards = new int[6] ;
    public AudioClip CardSound;
    private AudioSource audio;
    public GameObject CardBack;
    /// <summary>
    /// Set just before EndGame, which reads it to choose the scene.
    /// </summary>
    public bool playerHasWon;

    /// <summary>
    /// Positions saved by presentCards so that restoreCards can put both cards back after the
    /// delay.
    /// </summary>
    public Vector3 myCardPos;
    public Vector3 opponentCardPos;
    /// <summary>
    /// Hand slot of the opponent card played this round. DealNewCards stores the replacement card
    /// in this same slot.
    /// </summary>
    public int PickACardAtRandom;

    public int myLife = 5;
    public int opponentLife = 5;
    /// <summary>
    /// Input lock. It is set when a click hits anything and cleared only at the end of
    /// DealNewCards, so only one round can run at a time.
    /// </summary>
    public bool mouseActive;
    

    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();

        Hand = new GameObject[HandSize];
        for (int i = 0; i < HandSize; i++)
        {
            // The integer Random.Range excludes its upper bound, so the kind is 0 to 5.
            CardType = Random.Range(0,6);
            // BattleOutcome scores cards by comparing these names, so the name must match the kind
            // of the prefab.
            CardName = string.Format("GoodCard{0}", CardType);
            GameObject card = Instantiate(GoodCards[CardType]);
            card.name = CardName;
            // Spaces the player row two units apart at y = 1: slots 0 to 4 sit at x = 1, 3, 5, 7
            // and 9.
            card.transform.position = new Vector3(i*2+1, 1, 0);

            Hand[i] = card;
            audio.PlayOneShot(CardSound);
        }

        OpponentHand = new GameObject[HandSize];
        for (int i = 0; i < HandSize; i++)
        {
            CardType = Random.Range(0,6);
            CardName = string.Format("BadCard{0}", CardType);
            OpponentCards[i] = CardType;
            // Opponent cards are created from the card back, so their kind is visible only through
            // the name set below.
            GameObject card = Instantiate(CardBack);
            card.name = CardName;
            card.transform.position = new Vector3(i*2+1, 8, 0);

            OpponentHand[i] = card;
            audio.Play();
        }
    }
    void Update()
    {
        // Heals in BattleOutcome can raise a life above 5. It is cut back to 5 on the next frame.
        if(myLife > 5){
            myLife = 5;
        }
        if(opponentLife > 5){
            opponentLife = 5;
        }

        //Card choice logic
        if(Input.GetMouseButtonDown(0) && !mouseActive)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast(ray, out hit))
            {
                // The lock is taken before the tag check, so any object hit by the ray sets it,
                // not only a card.
                mouseActive = true;
                if(hit.collider.tag == "Card")
                {
                    audio.Play();

                    GameObject SelectedCard = hit.transform.gameObject;
                    // The opponent card must be chosen before presentCards, which saves both
                    // positions before it moves the cards.
                    GameObject OpponentCard = OpponentTurn();
                    presentCards(SelectedCard, OpponentCard);
                    BattleOutcome(SelectedCard.name, OpponentCard.name);
                    // Both coroutines start in the same frame with the same two-second delay.
                    StartCoroutine(restoreCards(SelectedCard, OpponentCard, 2f));
                    StartCoroutine(DealNewCards(SelectedCard, OpponentCard, 2f));
                }
            }
        }
        // Checked every frame after scoring, so a life dropping to 0 or below ends the game in the
        // frame of the click.
        if(myLife <= 0){
            playerHasWon = false;
            EndGame();
        }
        if(opponentLife <= 0){
            playerHasWon = true;
            EndGame();
        }
    }

    void presentCards(GameObject cardClicked, GameObject cardOpponentPlayed){
        myCardPos = cardClicked.transform.position;
        opponentCardPos = cardOpponentPlayed.transform.position;

        // Translate moves by an offset, so 6 minus x lands the card on x = 6. For example, a
        // player card at x = 3 moves by (3, 2) to (6, 3), and an opponent card at (9, 8) moves by
        // (-3, -2) to (6, 6).
        float newX = 6-cardClicked.transform.position.x;
        cardClicked.transform.Translate(newX, 2, 0);
        newX = 6 - cardOpponentPlayed.transform.position.x;
        cardOpponentPlayed.transform.Translate(newX, -2, 0);

        int n;
        // Skips the seven characters of "BadCard" and keeps the kind digit, so "BadCard4" gives 4.
        // If parsing fails, n stays 0.
        int.TryParse(cardOpponentPlayed.name.Substring(7), out n);
        // Swaps the card-back sprite for the face sprite of the BadCards prefab of the same kind.
        Sprite OpponentDisplayCard = BadCards[n].GetComponent<SpriteRenderer>().sprite;
        cardOpponentPlayed.GetComponent<SpriteRenderer>().sprite = OpponentDisplayCard;

    }
    
    IEnumerator restoreCards(GameObject cardClicked, GameObject cardOpponentPlayed, float seconds){
        yield return new WaitForSeconds(seconds);
        cardClicked.transform.position = myCardPos;
        cardOpponentPlayed.transform.position = opponentCardPos;
    }

    GameObject OpponentTurn(){
        // Gives a slot from 0 to HandSize - 1.
        PickACardAtRandom = Random.Range(0,HandSize);
        return OpponentHand[PickACardAtRandom];
    }

    /// <summary>
    /// Scores one round by name. Against BadCard0 to 2, GoodCard0 beats 2 and loses to 1, GoodCard1
    /// beats 0 and loses to 2, and GoodCard2 beats 1 and loses to 0; equal numbers tie. GoodCard0
    /// to 2 are blocked by BadCard3 and 4 and beat BadCard5. GoodCard3 and 4 change nothing unless
    /// the opponent plays BadCard5, which heals it. GoodCard5 loses to BadCard0 to 2, heals the
    /// player against 3 and 4, and heals both against 5. Any other names change nothing.
    /// </summary>
    void BattleOutcome(string CardClicked, string CardOpponentPlayed){

        //Big If flow chart to decide outcome of match
        if(CardClicked == "GoodCard0"){
            if(CardOpponentPlayed == "BadCard0"){
                Debug.Log("Tie");
            } else if (CardOpponentPlayed == "BadCard1"){
                Debug.Log("Player Loose");
                myLife--;
            } else if (CardOpponentPlayed == "BadCard2"){
                Debug.Log("Player Win");
                opponentLife--;
            } else if (CardOpponentPlayed == "BadCard3"){
                Debug.Log("Opponent Blocked");
            } else if (CardOpponentPlayed == "BadCard4"){
                Debug.Log("Opponent Blocked");
            } else if (CardOpponentPlayed == "BadCard5"){
                Debug.Log("Player Win");
                opponentLife--;
            }
        }

        if(CardClicked == "GoodCard1"){
            if(CardOpponentPlayed == "BadCard0"){
                Debug.Log("Player Win");
                opponentLife--;
            } else if (CardOpponentPlayed == "BadCard1"){
                Debug.Log("Tie");
            } else if (CardOpponentPlayed == "BadCard2"){
                Debug.Log("Player Loose");
                myLife--;
            } else if (CardOpponentPlayed == "BadCard3"){
                Debug.Log("Opponent Blocked");
            } else if (CardOpponentPlayed == "BadCard4"){
                Debug.Log("Opponent Blocked");
            } else if (CardOpponentPlayed == "BadCard5"){
                Debug.Log("Player Win");
                opponentLife--;
            }
        }

        if(CardClicked == "GoodCard2"){
            if(CardOpponentPlayed == "BadCard0"){
                Debug.Log("Player Loose");
                myLife--;
            } else if (CardOpponentPlayed == "BadCard1"){
                Debug.Log("Player Win");
                opponentLife--;
            } else if (CardOpponentPlayed == "BadCard2"){
                Debug.Log("Tie");
            } else if (CardOpponentPlayed == "BadCard3"){
                Debug.Log("Opponent Blocked");
            } else if (CardOpponentPlayed == "BadCard4"){
                Debug.Log("Opponent Blocked");
            } else if (CardOpponentPlayed == "BadCard5"){
                Debug.Log("Player Win");
                opponentLife--;
            }
        }

        if(CardClicked == "GoodCard3"){
            if(CardOpponentPlayed == "BadCard0"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard1"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard2"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard3"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard4"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard5"){
                Debug.Log("Player Blocked and opponent healed");
                opponentLife++;
            }
        }

        if(CardClicked == "GoodCard4"){
            if(CardOpponentPlayed == "BadCard0"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard1"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard2"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard3"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard4"){
                Debug.Log("Player Blocked");
            } else if (CardOpponentPlayed == "BadCard5"){
                Debug.Log("Player Blocked and opponent healed");
                opponentLife++;
            }
        }

        if(CardClicked == "GoodCard5"){
            if(CardOpponentPlayed == "BadCard0"){
                Debug.Log("Player Loose");
                myLife--;
            } else if (CardOpponentPlayed == "BadCard1"){
                Debug.Log("Player Loose");
                myLife--;
            } else if (CardOpponentPlayed == "BadCard2"){
                Debug.Log("Player Loose");
                myLife--;
            } else if (CardOpponentPlayed == "BadCard3"){
                Debug.Log("Opponent Blocked and Player Healed");
                myLife++;
            } else if (CardOpponentPlayed == "BadCard4"){
                Debug.Log("Opponent Blocked and Player Healed");
                myLife++;
            } else if (CardOpponentPlayed == "BadCard5"){
                Debug.Log("Opponent Healed and Player Healed");
                opponentLife++;
                myLife++;
            }
        }
    }

    IEnumerator DealNewCards(GameObject oldCard, GameObject opponentOldCard, float seconds){
        yield return new WaitForSeconds(seconds);
        int CardChoice = Random.Range(0,6);
        GameObject NewCard = Instantiate(GoodCards[CardChoice]);
        CardName = string.Format("GoodCard{0}", CardChoice);
        NewCard.name = CardName;
        // The new card takes the old card's current position, then the old card is destroyed.
        NewCard.transform.position = oldCard.transform.position;

        Destroy(oldCard);

        int NewDraw = Random.Range(0,6);
        GameObject NewOpponentCard = Instantiate(CardBack);
        CardName = string.Format("BadCard{0}", NewDraw);
        NewOpponentCard.name = CardName;
        NewOpponentCard.transform.position = opponentOldCard.transform.position;
        Destroy(opponentOldCard);
        // Puts the replacement in the played slot so that OpponentTurn can pick it on later
        // rounds.
        OpponentHand[PickACardAtRandom] = NewOpponentCard;

        // Releases the input lock so the next click can start a round.
        mouseActive = false;
    }

    void OnGUI()
    {
        // Draws both life totals every GUI pass at fixed screen positions.
        GUI.Label(new Rect(10, 100, 100, 20), "Bad Guy: " + opponentLife);
        GUI.Label(new Rect(10, 400, 100, 20), "You: " + myLife);
    }

    IEnumerator Wait(float seconds){
        yield return new WaitForSeconds(seconds);
        Debug.Log("Waited for " + seconds + " seconds.");
        Debug.Break();
    }

    /// <summary>
    /// Called from Update once a life reaches zero; playerHasWon decides between the YouWin and
    /// GameOver scenes.
    /// </summary>
    void EndGame(){
        if(playerHasWon){
            SceneManager.LoadScene("YouWin");
        } else {
            SceneManager.LoadScene("GameOver");
        }
    }
}
