/*
 * Shows an unlocked animal's prefab over its world's photo background inside a modal.
 * OpenModalAnimal ignores locked animals and clears any previously spawned animal. It then sets
 * the background and instantiates the prefab under the content holder at a fixed scale. All of the
 * prefab's sprite renderers are moved to the "WORLD-OVERUI" sorting layer before the modal opens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    public class TCViewAnimalModal : MonoBehaviour
    {
        [Header("REFERENCES ----------------------")]
        public Transform animalContent;
        public Image background;

        [Header("DO NOT SET ----------------------")]
        public TravelChefGameManager gameManager;
        public GenericModal modal;

        void Start()
        {
            gameManager = TravelChefGameManager.instance;
            modal = this.gameObject.GetComponent<GenericModal>();
        }

        public void OpenModalAnimal(AnimalScriptableObject animalConfig)
        {
            if (!animalConfig.IsUnlocked()) {
                return;
            }
            // Reset also hides the content holder. The holder stays hidden if the prefab check
            // below returns early.
            Reset();
            background.sprite = animalConfig.world.animalPhotoBG;

            // A missing prefab is logged and the modal stays closed.
            if (animalConfig.animalObjectPrefab == null)
            {
                Debug.LogError("Animal object missing for animal " + animalConfig.id);
                return;
            }
            // The prefab spawns at the holder's x and y with z forced to 0, and with no rotation.
            GameObject animalObject = GameObject.Instantiate(animalConfig.animalObjectPrefab,
                new Vector3(animalContent.transform.position.x, animalContent.transform.position.y, 0),
                Quaternion.identity);
            // Passing true keeps the spawn position in world space while re-parenting.
            animalObject.transform.SetParent(animalContent.transform, true);
            animalObject.transform.localScale = new Vector3(120, 120, 120);
            animalContent.gameObject.SetActive(true);

            SetAnimalParts(animalObject);

            if (modal != null)
            {
                modal.DoModalOpen();
            }
            else
            {
                modal = this.gameObject.GetComponent<GenericModal>();
                modal.DoModalOpen();
            }
        }

        public void Initialize()
        {
        }

        private void Reset()
        {
            animalContent.gameObject.SetActive(false);

            // Every child object that carries an Animator is destroyed at once, inactive ones
            // included, together with its descendants. This removes the old animal before the new
            // one is spawned.
            foreach (Animator item in animalContent.GetComponentsInChildren<Animator>(true))
            {
                GameObject.DestroyImmediate(item.gameObject);
            }
        }

        private void SetAnimalParts(GameObject animal)
        {
            SpriteRenderer[] spriteRenderers = animal.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer item in spriteRenderers)
            {
                // Inactive renderers are included, so parts enabled later by animation also draw
                // on this layer.
                item.sortingLayerID = SortingLayer.NameToID("WORLD-OVERUI");
            }
        }
    }
}
