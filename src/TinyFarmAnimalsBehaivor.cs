/*
 * Moves one farm animal around a fixed diamond-shaped area and keeps its sprite animation matched
 * to its heading. A coroutine started in Start picks a new heading every few seconds and usually
 * chooses to stand still. Update moves the animal one speed-scaled step per frame along that
 * heading and turns it back when it leaves the area. Both paths call ChangeDirectionSprite, which
 * reads direction and preDirection to pick an animation name and to mirror the sprite group. Setup
 * must supply the owning TinyFarmAnimals before the first Update, because the movement and sprite
 * code read from it.
 */
using UnityEngine;
using System.Collections;
using CYRINO.Dravalin.ZLocalization;

/// <summary>
/// ChangeDirection treats these values as ints: Idle 0, LeftUp 1, LeftDown 2, RightDown 3, RightUp
/// 4.
/// </summary>
public enum AnimalDirection { Idle, LeftUp,LeftDown,RightDown,RightUp};
public class TinyFarmAnimalsBehaivor : MonoBehaviour {
    /// <summary>
    /// ChangeDirection copies direction here whenever it is not Idle, and UpdatePosition copies it
    /// after every bounce. It selects front or back idle art and limits the next random pick.
    /// </summary>
    public AnimalDirection preDirection;//之前走的方向，保证不要向反向走
    public AnimalDirection direction;//方向

    private TinyFarmAnimals animalObj;
    private Transform mTrans;
    private UISpriteAnimation animal;
    private Transform animalGroup;
    /// <summary>
    /// World units per second, scaled by Time.deltaTime each frame. At 0.008 and a 60 fps frame of
    /// about 0.0167 s, a step is about 0.00013 units on each axis.
    /// </summary>
    public float speed = 0.008f;

	// Use this for initialization
	void Start () {
        mTrans = gameObject.transform;
        animal = gameObject.GetComponentInChildren<UISpriteAnimation>();
        // Needs a TinyFarmAnimals on this object with AnimalGroup set. ChangeDirectionSprite later
        // flips the sign of that group's x scale to face left or right.
        animalGroup = mTrans.GetComponent<TinyFarmAnimals>().AnimalGroup.transform;
        // Started by name, so StopCoroutine with the same string can stop it.
        StartCoroutine("ChangeDirection");
	}

    /// <summary>
    /// Must run before the first Update, because UpdatePosition and ChangeDirectionSprite read
    /// animalObj without a null check.
    /// </summary>
    public void Setup(TinyFarmAnimals animal)
    {
        animalObj = animal; 
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    void UpdatePosition()
    {
        float step = speed * Time.deltaTime;
        // The tests bound a diamond in world coordinates: 0.5x−y must stay within [-0.6, 1],
        // 0.5x+y within [-1, 0.6], and y at most 0.4. For example, x=1, y=-0.6 gives 0.5x−y = 1.1,
        // which is past the first bound.
        if ( ( 0.5 * transform.position.x - transform.position.y > (double)1 ||//右
                ( 0.5 * transform.position.x - transform.position.y < (double)-0.6 ||//左
                    ( 0.5 * transform.position.x + transform.position.y > (double)0.6 ||//上
                            ( 0.5 * transform.position.x + transform.position.y < (double)-(1f) ||//下
                                (transform.position.y > 0.4))))))//最大可以走出的位置了
        {
                // Out of bounds: this undoes one step along the current heading and switches to
                // the opposite diagonal, and the move below then adds another step that way, so
                // the animal travels two steps back inward this frame. Idle matches no case, so an
                // idle animal is not moved here.
                switch (direction)
                {
                case AnimalDirection.LeftDown:
                    gameObject.transform.Translate ( step, step, 0);
                    direction = AnimalDirection.RightUp;
                    break;
                case AnimalDirection.RightDown:
                    gameObject.transform.Translate(-step, step, 0);
                    direction = AnimalDirection.LeftUp;
                    break;
                case AnimalDirection.LeftUp:
                    gameObject.transform.Translate(step, -step, 0);
                    direction = AnimalDirection.RightDown;
                    break;
                case AnimalDirection.RightUp:
                    gameObject.transform.Translate(-step, -step, 0);
                    direction = AnimalDirection.LeftDown;
                    break;
                }
                // The reversed heading is stored so that idle art and the next random pick follow
                // it.
                preDirection = direction;
                //动画也要换
                ChangeDirectionSprite();
            }
            // Each heading moves one step on both axes at once, using Translate's default self
            // space.
            switch (direction)
            {
            case AnimalDirection.Idle:
                break;
            case AnimalDirection.LeftUp:
                gameObject.transform.Translate(-step, step, 0); 
                break;
            case AnimalDirection.LeftDown:
                gameObject.transform.Translate(-step, -step, 0);     
                break;
            case AnimalDirection.RightUp:
                gameObject.transform.Translate(step, step, 0);    
                break;
            case AnimalDirection.RightDown:
                gameObject.transform.Translate(step, -step, 0);    
                break;
            }
            // Z follows local y at 1% scale, so depth order tracks vertical position; for example,
            // local y -50 gives z -0.5.
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,gameObject.transform.localPosition.y,gameObject.transform.localPosition.y*0.01f);
        // While the owner is being dragged, z is pinned to -6, which overrides the height-based
        // value set just above.
        if(animalObj.isDraged)
        {
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -6f);
        }             
    }

    /// <summary>
    /// Loops for the object's lifetime. Outside the tutorial, a walking animal becomes Idle on the
    /// next cycle, and an idle one draws a new heading.
    /// </summary>
    IEnumerator ChangeDirection()
    {
        while (true)
        {
            // While the tutorial is active, the animal is held idle on every cycle.
            if ( FTUEManager.IsFTUEActive() )
            {
                direction = AnimalDirection.Idle;
            }
            else
            {
                //不会瞬间反向
                if (direction == AnimalDirection.Idle)
                {
                    // Random.Range(0,100) falls below 70 for 70 of its 100 values. Otherwise one
                    // of four slots is drawn, and one slot is Idle, so an idle animal stays idle
                    // about 70% + 30%·¼ = 77.5% of the time.
                    int[] allDirection = {0, 1, 2, 3};
                    // With preDirection Idle, the candidates are Idle, LeftUp, LeftDown and
                    // RightDown. Each case below drops one walking heading: LeftUp drops RightUp,
                    // LeftDown drops RightDown, RightUp drops LeftDown, and RightDown drops
                    // LeftUp. The last slot stays Idle.
                    switch (preDirection)
                    {
                    case AnimalDirection.LeftUp:
                        allDirection[0] = 1;
                        allDirection[1] = 2;
                        allDirection[2] = 3;
                        allDirection[3] = 0;  
                        break;
                    case AnimalDirection.LeftDown:
                        allDirection[0] = 1;
                        allDirection[1] = 2;
                        allDirection[2] = 4;
                        allDirection[3] = 0;  
                        break;
                    case AnimalDirection.RightUp:
                        allDirection[0] = 1;
                        allDirection[1] = 3;
                        allDirection[2] = 4;
                        allDirection[3] = 0;  
                        break;
                    case AnimalDirection.RightDown:
                        allDirection[0] = 2;
                        allDirection[1] = 3;
                        allDirection[2] = 4;
                        allDirection[3] = 0;  
                        break;
                    }
                    //70%几率站立
                    direction = (AnimalDirection)(Random.Range(0,100) < 70 ? 0:allDirection[Random.Range(0,allDirection.Length)]);           
                }
                else
                {
                    direction = AnimalDirection.Idle;  
                }
            }

            // Runs on every cycle, so a fresh random animation name is chosen even when the state
            // is the same.
            ChangeDirectionSprite();
            if (direction != AnimalDirection.Idle)
            {
                preDirection = direction;
            }
            // Integer Random.Range excludes its upper bound, so idle lasts 4 or 5 seconds and
            // walking lasts 2, 3 or 4 seconds.
            yield return new WaitForSeconds(direction == AnimalDirection.Idle ?
                                                Random.Range(4,6): Random.Range(2,5));
        }  
    }
     
    /// <summary>
    /// Each category array must hold at least one name, because Random.Range(0, Length) indexes it
    /// directly. Only walking headings change the group scale, so an idle animal keeps the facing
    /// its last walk set.
    /// </summary>
    void ChangeDirectionSprite()
    {
        //动画
        switch (direction)
        {
        // Idle art follows the last heading: up headings use back idle, while down headings and
        // Idle use forward idle.
        case AnimalDirection.Idle:
            //待机动画
            switch (preDirection)
            {
            case AnimalDirection.Idle:
                animal.namePrefix = animalObj.tinyFarmAnimalObject.category.forwardidle[Random.Range(0,animalObj.tinyFarmAnimalObject.category.forwardidle.Length)];
                break;    
            case AnimalDirection.LeftDown:     
            case AnimalDirection.RightDown:
                    animal.namePrefix = animalObj.tinyFarmAnimalObject.category.forwardidle[Random.Range(0,animalObj.tinyFarmAnimalObject.category.forwardidle.Length)];
                break;
            case AnimalDirection.LeftUp:
            case AnimalDirection.RightUp:
                    animal.namePrefix = animalObj.tinyFarmAnimalObject.category.backidle[Random.Range(0,animalObj.tinyFarmAnimalObject.category.backidle.Length)];
                break;
            }
            break;
        case AnimalDirection.LeftUp:
            animal.namePrefix = animalObj.tinyFarmAnimalObject.category.back[Random.Range(0,animalObj.tinyFarmAnimalObject.category.back.Length)];
            // Left headings force a positive x scale and right headings force a negative one to
            // mirror the art. The z scale is reset to 1 each time.
            animalGroup.localScale = new Vector3(Mathf.Abs(animalGroup.localScale.x),Mathf.Abs(animalGroup.localScale.y),1);
            break;
        case AnimalDirection.LeftDown:
            animal.namePrefix = animalObj.tinyFarmAnimalObject.category.forward[Random.Range(0,animalObj.tinyFarmAnimalObject.category.forward.Length)];
            animalGroup.localScale = new Vector3(Mathf.Abs(animalGroup.localScale.x),Mathf.Abs(animalGroup.localScale.y),1);
            break;
        case AnimalDirection.RightUp:
            animal.namePrefix = animalObj.tinyFarmAnimalObject.category.back[Random.Range(0,animalObj.tinyFarmAnimalObject.category.back.Length)];
            animalGroup.localScale = new Vector3(-Mathf.Abs(animalGroup.localScale.x),Mathf.Abs(animalGroup.localScale.y),1);
            break;
        case AnimalDirection.RightDown:
            animal.namePrefix = animalObj.tinyFarmAnimalObject.category.forward[Random.Range(0,animalObj.tinyFarmAnimalObject.category.forward.Length)];
            animalGroup.localScale = new Vector3(-Mathf.Abs(animalGroup.localScale.x),Mathf.Abs(animalGroup.localScale.y),1);
            break;
        }
    }
}
