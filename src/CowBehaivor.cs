using UnityEngine;

// A cow running across the catch-the-cow field, worth the keys on its label; one small cow per round is
// worth more. It stops while being caught and runs off fast when it gets away.
public class CowBehaivor : MonoBehaviour
{
    // whether the small (valuable) cow of this round may still come
    public static bool haveSmall;

    public UILabel scoreLabel;
    public GameObject smallMark;
    public bool Catched;
    public float speed = 200f;

    private bool escaping;

    void Start()
    {
        bool small = haveSmall && Random.Range(0, 100) < 20;
        if (small)
        {
            haveSmall = false;
        }
        int score = small ? 10 : Random.Range(1, 4);
        if (scoreLabel != null)
        {
            scoreLabel.text = score.ToString();
        }
        if (smallMark != null)
        {
            smallMark.SetActive(small);
        }
    }

    void Update()
    {
        if (Catched)
        {
            return;
        }
        float step = (escaping ? speed * 3f : speed) * Time.deltaTime;
        transform.localPosition += new Vector3(-step, 0f, 0f);
        if (transform.localPosition.x < -900f)
        {
            Destroy(gameObject);
        }
    }

    // It got away: it runs off.
    public void Failed()
    {
        Catched = false;
        escaping = true;
    }
}
