/*
 * A ScriptableObject that builds randomized guests. Produce clones NakedGuest, names and
 * deactivates the clone, and gives it a random suit texture and color. If a Head transform exists,
 * it adds random hair, hat, facial hair and a face as children of the head. Hair has to be decided
 * before facial hair, because facial hair reuses this guest's hair material when one exists. The
 * guest is returned still inactive.
 */
using System;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = System.Random;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    [CreateAssetMenu]
    public class GuestFactory : ScriptableObject
    {
        /// <summary>
        /// Static, so the numbering carries on across every factory asset and every call to
        /// Produce.
        /// </summary>
        public static int GuestCounter;
        
        private Random _random;

        private Color _hairColor;
        private Material _hairMaterial;
        private Color _hatColor;
        private Material _hatMaterial;
        private Transform _head;
        private Material _suitMaterial;

        public GameObject NakedGuest;

        [Header("Meshes")]
        public List<GameObject> Haircuts;
        public List<GameObject> Facialhair;
        public List<GameObject> Faces;
        public List<GameObject> Hats;

        [Header("Colors")]
        public List<Color> HairColors;
        public List<Color> SuitColors;
        public List<Color> HatColors;

        [Header("Textures")]
        public List<Texture> SuitTextures;

        public Vector3 hairOffset = new Vector3(0f, .02f, 0f);
        public Vector3 faceOffset = new Vector3(0f, .05f, 0f);
        public Vector3 hatOffset = new Vector3(0f, .05f, 0f);
        public Vector3 facialHairOffset = new Vector3(0f, .05f, 0f);

        public GameObject Produce()
        {
            var guest = Instantiate(NakedGuest);
            if (guest == null)
            {
                return null;
            }

            // Post-increment: the first guest is named Guest[0] and the next Guest[1].
            guest.name = string.Format("Guest[{0}]", GuestCounter++);
            guest.SetActive(false);
            // One System.Random for all of the factory's guests; new ones created close together
            // could share a time seed and produce the same look.
            _random = _random ?? new Random();
            // Reset for each guest so that facial hair never picks up the previous guest's hair
            // material.
            _hairMaterial = null;

            // The suit goes on material index 2 of the lifeguard mesh. Renderer.materials hands
            // out per-renderer instances, so tinting it leaves other guests unchanged.
            _suitMaterial = guest.transform.Find("lifeguard_Mesh").gameObject.GetComponent<Renderer>().materials[2];

            // Suit Rng
            GiveSuitToGuest(_suitMaterial);
            
            // Head Stuff
            _head = guest.transform.FindTransformWithNameInChildren("Head");
            if (_head != null)
            {
                // Hair Rng
                DetermineHair();

                // Hat Rng and Color
                DetermineHat();

                // Facial Hair Rng and Color
                DetermineFacialHair();

                // assign face
                AssignFace();
            }

            // attach script
            attachScriptTo(guest);

            return guest;
        }

        private void GiveSuitToGuest(Material suitMaterial)
        {
            // With no textures, suit colors are skipped as well.
            if (SuitTextures.Count == 0)
            {
                Log.Warn(Log.Regards.Development, "There are no suit textures assigned in the GuestFactory. The guest will be naked.");
                return;
            }

            if (SuitTextures.Count > 0)
            {
                var suitTexture = SuitTextures[_random.Next(SuitTextures.Count)];
                suitMaterial.mainTexture = suitTexture;

                if (SuitColors.Count > 0)
                {
                    suitMaterial.color = SuitColors[_random.Next(SuitColors.Count)];
                }
            }
        }

        private void DetermineHair()
        {
            // Next(500) returns 0–499, and 250 of those are even, so hair, hat and facial hair
            // each have an independent one-in-two chance.
            if (_random.Next(500) % 2 == 0 && Haircuts.Count > 0)
            {
                // Parenting to the head with worldPositionStays false makes the offset a local
                // position relative to the head.
                var hair = (GameObject) Instantiate(Haircuts[_random.Next(Haircuts.Count)], _head, false);
                hair.transform.localPosition = hairOffset;

                if (hair != null && HairColors.Count > 0)
                {
                    _hairMaterial = hair.GetComponent<Renderer>().materials[0];
                    _hairColor = HairColors[_random.Next(HairColors.Count)];
                    _hairMaterial.color = _hairColor;
                }
            }
        }

        private void DetermineHat()
        {
            if (_random.Next(500) % 2 == 0 && Hats.Count > 0)
            {
                var hat = (GameObject) Instantiate(Hats[_random.Next(Hats.Count)], _head, false);
                hat.transform.localPosition = hatOffset;

                if (hat != null && HatColors.Count > 0)
                {
                    _hatMaterial = hat.GetComponent<Renderer>().materials[0];
                    _hatColor = HatColors[_random.Next(HatColors.Count)];
                    _hatMaterial.color = _hatColor;
                }
            }
        }

        private void DetermineFacialHair()
        {
            if (_random.Next(500) % 2 == 0 && Facialhair.Count > 0)
            {
                var facHair = (GameObject) Instantiate(Facialhair[_random.Next(Facialhair.Count)], _head, false);
                facHair.transform.localPosition = facialHairOffset;

                // A guest with hair gets facial hair of the same material; one without gets a
                // random hair colour.
                if (facHair != null && _hairMaterial == null && HairColors.Count > 0)
                {
                    var facMat = facHair.GetComponent<Renderer>().materials[0];
                    var facCol = HairColors[_random.Next(HairColors.Count)];
                    facMat.color = facCol;
                }
                else if (facHair != null && _hairMaterial != null)
                {
                    facHair.GetComponent<Renderer>().material = _hairMaterial;
                }
            }
        }

        private void AssignFace()
        {
            // Every guest gets a face whenever Faces is non-empty; there is no coin flip here.
            if (Faces.Count > 0)
            {
                var face = (GameObject) Instantiate(Faces[_random.Next(Faces.Count)], _head, false);
                face.transform.localPosition = faceOffset;
            }
        }

        /// <summary>
        /// Only logs an error if the Guest component is missing. It adds nothing to the object.
        /// </summary>
        private void attachScriptTo(GameObject gameObject)
        {
            var guest = gameObject.GetComponent<Guest>();
            if (guest == null)
            {
                Log.Error(Log.Regards.Design, "Guest prefab is missing the Guest.cs Script!");
            }
        }
    } //GuestFactory.cs
}
