/*
 * Tracks the player's lives, collected stars and travelled distance, and keeps the star and
 * distance labels and heart icons in step with them. Start caches the label components and
 * activates the selected fish child, which newGame relies on. Update turns forward movement along
 * z into whole distance units and tips the current fish over once lives reach zero. Collisions
 * either pick up coins and hearts or, for SeaObject obstacles, cost a life and raise a collision
 * flag that stays set until continueAfterCollision, respawnOnce or newGame clears it.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public AudioClip coin;
    public GameObject inGameScoreTextObject;
    public GameObject distanceTextObject;
    private int lives = 2;
    private int maxlives = 2;
    public GameObject[] hearts;

    public GameObject swipeIcon;

    private int fishNum = 1;
    private GameObject currentFish;

    private ToonText inGameScoreText;
    private ToonText distanceText;

    private int inGameScore;
    private int distance;

    private bool collideWithObstacle;
    public AudioClip boom;

    // Start is called before the first frame update
    void Start()
    {
        inGameScoreText = inGameScoreTextObject.GetComponent<ToonText>();
        distanceText = distanceTextObject.GetComponent<ToonText>();

        collideWithObstacle = false;

        createFishes();

        // The count of runs in which the swipe hint was shown and then hidden is kept in
        // PlayerPrefs, so from the third onward the hint stays hidden across sessions.
        swipeIconCount = PlayerPrefs.GetInt("swipeIconCount_2",0);
        if(swipeIconCount>=3){
            swipeIcon.SetActive(false);
        }
    }

    private float oldz;

    private int swipeIconCount;
    // Update is called once per frame
    void Update()
    {
        if(lives == 0)
        {
            // Starting from the identity rotation that newGame and respawnOnce set, the fish turns
            // at 100 degrees per second until the quaternion's z component reaches 0.7, roughly 89
            // degrees of roll.
            if(currentFish.transform.rotation.z < 0.7f)
            {
                currentFish.transform.Rotate(Vector3.forward, 100 * Time.deltaTime);
            }
        }

        // Distance grows by one for each unit of forward z beyond the last recorded z, at most
        // once per frame: with oldz 0 and z 1.3, distance becomes 1, and the next step needs z
        // above 2.3.
        if(transform.position.z > oldz+1){
            oldz = transform.position.z;
            distance += 1;
            distanceText.setText("DISTANCE "+distance);
        }

        // The hint is hidden after 20 distance units, and each hiding is counted and saved at
        // once.
        if(distance>20 && swipeIcon.activeSelf){
            swipeIcon.SetActive(false);
            swipeIconCount+=1;
            PlayerPrefs.SetInt("swipeIconCount_2",swipeIconCount);                
            PlayerPrefs.Save();
        }
    }

    public bool isAfterCollide()
    {
        return collideWithObstacle;
    }

    public GameObject getCurrentFish()
    {
        return currentFish;
    }

    public int getCurrentFishNum()
    {
        return fishNum;
    }

    public void setCurrentFishNum(int num)
    {
        fishNum = num;
        createFishes();
    }

    public void setMaxLives(int val)
    {
        maxlives = val;
    }


    /// <summary>
    /// The rotation is reset on the current fish before createFishes may switch to another one.
    /// </summary>
    public void newGame()
    {
        oldz = transform.position.z;
        inGameScore = 0;
        distance = 0;
        inGameScoreText.setText("STARS " + inGameScore);
        lives = maxlives;
        collideWithObstacle = false;
        makeHearts();
        currentFish.transform.rotation = Quaternion.identity;
        createFishes();

        if(swipeIconCount<3){
            swipeIcon.SetActive(true);
        }
    }

    public void respawnOnce()
    {
        // This always grants exactly one life, whatever maxlives is.
        lives = 1;
        makeHearts();
        currentFish.transform.rotation = Quaternion.identity;
        continueAfterCollision();
    }

    public int getLives()
    {
        return lives;
    }

    public void continueAfterCollision()
    {
        collideWithObstacle = false;
    }

    public int getInGameScore()
    {
        return inGameScore;
    }

    public int getDistance()
    {
        return distance;
    }

    public void createFishes()
    {
        Transform fish;
        int num = 0;
        // Children named fish0, fish1 and so on are scanned until a name is missing. Only the one
        // whose index equals fishNum is activated and kept as currentFish; if none matches,
        // currentFish keeps its earlier value.
        while((fish=transform.Find("fish"+num)))
        {
   
            GameObject f = fish.gameObject;
            if(num == fishNum)
            {
                currentFish = f;
                f.SetActive(true);
            }
            else
            {
                f.SetActive(false);
            }

            num++;
   
        }
    }

    private void makeHearts()
    {
        for (int i = 0; i < hearts.Length; i++ )
        {
            // Hearts with an index below lives are shown, so lives beyond hearts.Length simply
            // show every heart.
            hearts[i].SetActive(i < lives);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // Heart pickups raise lives up to four, independent of maxlives.
        if (col.gameObject.name.StartsWith("floor_heart") && lives < 4)
        {
            lives++;
            makeHearts();
            col.gameObject.SetActive(false);
        }

        if (col.gameObject.name.StartsWith("floor_coin"))
        {
            inGameScore += 1;
            AudioSource.PlayClipAtPoint(coin, Camera.main.transform.position);
            col.gameObject.SetActive(false);
            inGameScoreText.setText("STARS " + inGameScore);
        }
        else
        {
            // Every object that is not a coin, heart pickups included, is checked for a SeaObject
            // here.
            SeaObject seaObject = col.gameObject.GetComponent<SeaObject>();
            if (seaObject != null && !seaObject.isAlreadyCollided())
            {
                // Marking the obstacle means one obstacle can cost at most one life, however many
                // contact events it raises.
                seaObject.setAlreadyCollided(true);
                collideWithObstacle = true;
                if (lives > 0)
                {
                    lives--;
                    currentFish.GetComponent<Fish>().Started = true;
                }
                AudioSource.PlayClipAtPoint(boom, Camera.main.transform.position);
                makeHearts();
            }

        }

    }


}
