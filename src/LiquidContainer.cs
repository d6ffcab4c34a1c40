/*
 * Stores a container's fluid consumption values and a has-liquid flag; it has no logic.
 */
using UnityEngine;

public class LiquidContainer : MonoBehaviour {

    public float fluidConsumptionTime;
    public float fluidConsumption;
    public bool _hasLiquid;
    ProducableBuilding _producableBuilding;

}
