/*
 * Holds a pickup's kind and whether it was collected; CreateClone is a typed wrapper over Clone,
 * which copies through ClassCloneCreator.
 */
using UnityEngine;

public class PickupData : ICloneableClass {

    public PickupType type;
    public bool isPickedUp;

    public PickupData(PickupType type) {
        this.type = type;
        this.isPickedUp = false;
    }

    public PickupData() {
        
    }
    
    public PickupData CreateClone()
    {
        return (PickupData) this.Clone();
    }

    public object Clone()
    {
        return ClassCloneCreator.Clone<PickupData>(this);
    }
}
