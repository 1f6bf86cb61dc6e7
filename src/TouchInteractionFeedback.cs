// The little effect shown where the player touched something (e.g. collected a harvest).
using UnityEngine;

public class TouchInteractionFeedback : MonoBehaviour
{
    public GameObject EffectPrefab;

    public Vector2 LastScreenPoint { get; private set; }
    public GameObject LastTarget { get; private set; }

    public void PlayEffect(Vector2 screenPoint, GameObject target)
    {
        LastScreenPoint = screenPoint;
        LastTarget = target;
        if (EffectPrefab == null)
        {
            return;
        }
        Vector3 position = target != null ? target.transform.position : new Vector3(screenPoint.x, screenPoint.y, 0f);
        GameObject effect = (GameObject)Instantiate(EffectPrefab, position, Quaternion.identity);
        Destroy(effect, 2f);
    }
}
