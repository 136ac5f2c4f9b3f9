/*
 * Builds a draggable copy of an item card for selling. Copy clones the card into PositionDuplicate
 * and grays the original, and Update moves the clone with the first touch. On release, a kinematic
 * rigidbody lets the clone hit the sell trigger before onClose destroys it. The clone must reach
 * _endScale through updateScale before a drag counts; dragging past the threshold earlier cancels
 * it. _init blocks a second copy until onClose resets all state.
 */
using System;
using UnityEngine;

public class ItemSellDuplicate : UnityEngine.MonoBehaviour
{
    public int _panelDepth = 100;

    public GameObject _child = null;
    public GameObject _parent = null;

    private ItemCard _card = null;

    private Rigidbody _rigidBody = null;
    private Vector3 _initPos = Vector3.zero;
    private Vector3 _endScale = Vector3.zero;

    public Item _data = null;
    public bool _init = false;

    private bool _isAni = false;
    private bool _endAni = false;

    /// <summary>
    /// Does nothing when there is no parent transform or while a copy is already alive.
    /// </summary>
    public void Copy(Vector3 scale)
    {
        // 부모를 못찾으면 그냥 리턴하자.
        if (null == gameObject.transform.parent || _init)
            return;

        _init = true;
        _initPos = Vector3.zero;
        _endScale = scale;

        _card = gameObject.GetComponent<ItemCard>();

        GameObject obj1 = NGUITools.AddChild(_card._ownerList.transform.parent.Find("PositionDuplicate").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
        obj1.name = gameObject.name;

        ItemCard ic1 = obj1.GetComponent<ItemCard>();
        ic1._data = _card._data;
        ic1.setCard(ic1._data, BaseCard.CardType.Item_Normal, false, null);

        _child = obj1;
        _parent = gameObject;

        _child.transform.position = _parent.transform.position;
        
        Util.setChildColor(_parent.transform.Find("On"), Color.gray);

    }


	
	// Update is called once per frame
	void Update () {
        
	    if( null == _child )
            return;

        if( _child.gameObject != null && Input.touchCount > 0 )
            updatePosition( Input.GetTouch(0).position );
	}
    
    public void updateScale(float scaleTime)
    {
        if (null == _child)
            return;

        // Scales linearly from 1 to _endScale; for example, an end of 1.4 at scaleTime 0.5 gives
        // 1.2.
        _child.transform.localScale = new Vector3( 1.0f + ( _endScale.x - 1.0f ) * scaleTime , 1.0f + (_endScale.y - 1.0f) * scaleTime, 0f);
    }

    void OnPress(bool isPressed)
    {
        if (null == _child)
            return;

        if (!isPressed)
        {
            // Unity trigger callbacks need a rigidbody on one of the colliders. Kinematic with no
            // gravity keeps the clone where the finger left it.
            _rigidBody = _child.gameObject.GetComponent<Rigidbody>();

            if (null == _rigidBody)
            {
                _rigidBody = _child.gameObject.AddComponent<Rigidbody>();
                _rigidBody.useGravity = false;
                _rigidBody.isKinematic = true;
            }

            // 판매 트리거 때문에 바로 삭제하지못한다.
            Invoke("onClose", 0.1f);
        }
    }

    public void InvokeClose()
    {
        Invoke("onClose", 0.1f);
    }

    /// <summary>
    /// Destroys the clone and its rigidbody, unblocks the tooltip, restores the original's color
    /// and clears every field so Copy can run again.
    /// </summary>
    private void onClose()
    {
        if (null == _child )
            return;

        // 다 필요함.
        if (null != _rigidBody)
            Destroy(_rigidBody);

        if( null != _child )
            Destroy(_child.gameObject);

        if( null != _card._toolTipScript )
            _card._toolTipScript.forceBlock(false);

        Util.setChildColor(_parent.transform.Find("On"), Color.white);

        _init = false;
        _child = null;
        _parent = null;        
        _endScale = Vector3.zero;
        _card = null;

        _isAni = false;
        _endAni = false;
    }
    
    private void updatePosition(Vector3 data)
    {
        Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(data);
        pos.z = 0;

        // Vector3.zero marks an unset start, so the first touch records the clone's current
        // position.
        if (_initPos == Vector3.zero)
        {
            _initPos = _child.gameObject.transform.position;
        }

        Vector3 distance = _initPos - pos;

        float x = Mathf.Abs(distance.x);
        float y = Mathf.Abs(distance.y);

        // Once fully scaled, the sell-move animation plays one time; its end callback EndAni then
        // lets the clone follow the finger.
        if (!_isAni && !_endAni && _child.transform.localScale == _endScale )
        {
            Animation anim = _child.GetComponent<Animation>();

            if( null != anim )
                Destroy(anim);

            anim = _child.AddComponent<Animation>();
            anim.AddClip(ResManager.GetAnimationClip("Common/Animation/", "Ani_ItemSellMove"), "Ani_ItemSellMove");

            AnimationSequence seqAnim = _child.AddComponent<AnimationSequence>();
            seqAnim.PlaySequence("Ani_ItemSellMove",new AnimationSequence.AnimationSequenceDelegate(EndAni));

            _isAni = true;
        }

        if (_endAni)
        {
            _child.gameObject.transform.position = pos;
        }

        // A move of 0.15 world units on either axis starts a drag. For example, from (1.0, 2.0) to
        // (1.1, 2.2) the y distance of 0.2 qualifies. Before full scale and the animation's end
        // this cancels the copy; otherwise the clone follows the finger and the tooltip is
        // blocked.
        if (x >= 0.15f || y >= 0.15f)
        {

            if (_child.transform.localScale != _endScale && !_endAni )
            {
                onClose();
            }
            else
            {
                _child.gameObject.transform.position = pos;

                if (null != _card._toolTipScript)
                {
                    _card._toolTipScript.forceBlock(true);
                }
            }
        }
    }

    private void EndAni(GameObject obj)
    {
        _endAni = true;
    }
}
