/*
 * Provides a draggable sweeping tool that fires its callback once when dragged over one specific
 * rubbish collider. SetUp gives it that collider and the callback. OnPress tracks the press state
 * and destroys the tool on release. Update raycasts only while the tool is pressed and has moved
 * since the previous frame.
 */
using System;
using UnityEngine;

public class MarketRubbishTool : MonoBehaviour
{
    /// <summary>
    /// Position from the last pressed frame, used to skip raycasts while the tool stands still.
    /// </summary>
    protected Vector3 _prevPos;
    protected Collider _targetCollider;
    protected GameObject curhitobj;
    protected Transform _preTargetTrans;
    protected Action _interactCallback;
    protected bool bePressed;
    public GameObject IdleBgObj;

    void Start()
    {
    }

    /// <summary>
    /// 水果超市使用
    /// </summary>
    /// <param name="targetCollider"></param>
    /// <param name="callback"></param>
    public void SetUp(Collider targetCollider, Action callback)
    {
        // A null collider keeps Update from ever testing for hits.
        _targetCollider = targetCollider;
        _interactCallback = callback;
    }

    void OnPress(bool pressed)
    {
        bePressed = pressed;
        // The idle background is hidden on the first press and on release. The tool is destroyed
        // on release.
        IdleBgObj.SetActive(false);

        if (!bePressed)
        {
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if (_targetCollider != null && bePressed)
        {
            if (_prevPos != transform.position)
            {
                Ray screenRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit[] hits;
                // Casts from the current UI camera through the pointer, and only hits objects on
                // the "UI" layer.
                hits = Physics.RaycastAll(screenRay, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));
                foreach (RaycastHit hit in hits)
                {
                    if (null != hit.transform)
                    {
                        MarketRubbish rubbish = hit.transform.GetComponent<MarketRubbish>();
                        // A hit counts only when it is a MarketRubbish and its collider is the one
                        // given to SetUp. Other rubbish under the pointer is ignored.
                        if (rubbish != null && hit.collider == _targetCollider)
                        {
                            curhitobj = hit.transform.gameObject;
                            if (_interactCallback != null)
                            {
                                _interactCallback();
                                // Clearing the callback means it fires at most once, even if the
                                // drag passes over the target again.
                                _interactCallback = null;
                                break;
                            }
                        }
                    }
                }
            }

            if (transform != null)
            {
                _prevPos = transform.position;
            }
        }
    }

    void OnDestroy()
    {
    }
}
