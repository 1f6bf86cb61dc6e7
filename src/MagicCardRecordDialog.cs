/*
 * Fills the record view. Each child of RecordCardGroup, in hierarchy order, shows the card at the
 * same index of the given content, marked as taken when its id is at most the flip count. The
 * content needs at least as many cards as there are children.
 */
using UnityEngine;

public class MagicCardRecordDialog : MonoBehaviour
{
    public GameObject RecordCardGroup;
    private GameObject[] RecordCardObject;

    private MagicCardContent Content = new MagicCardContent();

    // Use this for initialization
    private void Start()
    {
    }

    public void Setup(MagicCardContent content, int MagicCardSetp)
    {
        RecordCardObject = new GameObject[RecordCardGroup.transform.childCount];
        for (int i = 0; i < RecordCardGroup.transform.childCount; i++)
        {
            RecordCardObject[i] = RecordCardGroup.transform.GetChild(i).gameObject;
        }

        Content = content;
        for (int i = 0; i < RecordCardObject.Length; i++)
        {
            MagicCardItem item = Content.MagicCard[i];
            bool get = MagicCardSetp >= item.id;
            int step = item.id;
            string icon = item.MagicCardItemIconName();
            int num = item.num;

            RecordCardObject[i].GetComponent<MagicCardRecordItem>().Setup(MagicCardSetp, get, step, icon, num);
        }
    }
}
