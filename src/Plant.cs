/*
 * Moves a plant between growth stages and shows its produce at the fruit stage. setPlantStage
 * records the stage and, for stages 0 and 1, moves the object to the configured height while
 * keeping its X and Z. Stage 2 walks _produce: an entry with a PlantProduce whose ID matches
 * _produceID copies its sprite to every UI renderer, and an entry without a PlantProduce is
 * activated. Start takes _produceID from the SaveObjectHelper when that value is not empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Plant : MonoBehaviour {

    public Vector3 _plantSpawnOffset;

    //Stage 0
    public Vector3 _plantStageZeroPos;

    //Stage 1
    public Vector3 _plantStageOnePos;

    public int _timeToGrow;

    //Stage 0= plant, stage 1 = grown, stage 2 = has fruit
    public int _plantStage;
    public GameObject[] _produce;
    public SpriteRenderer[] _uiProduceGO;
    public Sprite _plantImage;
    public ProducableBuilding _producableBuilding;
    public string _produceID;

    // Use this for initialization
    void Start () {
        // Keeps the Inspector value when the helper's ID is null or empty; a SaveObjectHelper must
        // be on this object.
        if (!string.IsNullOrEmpty(GetComponent<SaveObjectHelper>()._produceID))
        {
            _produceID = GetComponent<SaveObjectHelper>()._produceID;
        }
    }

    public void setPlantStage(int stage)
    {
       
        _plantStage = stage;
        switch (stage)
        {
            case 0:
                // Only the Y of the stage position is used.
                transform.position = new Vector3(transform.position.x, _plantStageZeroPos.y, transform.position.z);      
                break;
            case 1:
                transform.position = new Vector3(transform.position.x, _plantStageOnePos.y, transform.position.z);
                break;
            case 2:
                if (_produce.Length > 0)
                {
                    foreach (GameObject go in _produce)
                    {
                       
                        if (go.GetComponent<PlantProduce>() != null)
                        {
                            // If several entries match, the sprite of the last one ends up on the
                            // renderers.
                            if (go.GetComponent<PlantProduce>()._produceID.Equals(_produceID))
                            {

                                foreach (SpriteRenderer renderer in _uiProduceGO)
                                {
                                    renderer.sprite = go.GetComponent<PlantProduce>().sprite;                              
                                }
                               
                            }
                        } else
                        {
                            go.SetActive(true);
                        }
                       
                       
                    }
                }
                break;
            // Stage 3 and any other value only record the stage.
            case 3:
                break;
            default:
                break;
        }       
    }
}
