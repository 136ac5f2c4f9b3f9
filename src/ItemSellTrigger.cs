/*
 * Acts as the sell drop zone: when an item card's collider enters this trigger, the card's data is
 * passed as an Item to _delegate, if one is set; exits are only logged.
 */
using UnityEngine;

public class ItemSellTrigger : UnityEngine.MonoBehaviour
{
    public delegate void resultDelegate(Item item);

    public resultDelegate _delegate = null;

    void OnTriggerEnter(Collider col)
    {
        Log.Normal(col.gameObject.name);

        ItemCard component = col.gameObject.GetComponent<ItemCard>();

        if (null != component && null != _delegate )
            _delegate((component._data as Item));
    }

    void OnTriggerExit(Collider col)
    {
        Log.Normal(col.gameObject.name);
    }
}
