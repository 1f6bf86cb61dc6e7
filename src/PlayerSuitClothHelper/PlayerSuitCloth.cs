/*
 * Applies a saved suit to a character model. SetCloth splits a five-field string and switches on
 * the matching hair and clothing parts. It also puts the chosen face texture on a fresh material
 * copy and writes grayscale, hue, saturation and value floats onto the hair and skin materials.
 * Each field is a config id looked up in PlayerSuitClothConfManager, whose numInPrefab picks an
 * index into the lists set in the inspector. The model hides while SVGameManager reports visit
 * mode and shows again when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SVGame;

namespace PlayerSuitClothHelper
{
    public class PlayerSuitCloth : MonoBehaviour
    {
        [CNName("头发列表", false)]
        public List<Hair> hairList;

        [CNName("脸部表情材质列表", false)]
        public List<Renderer> faceRenderList;

        [CNName("脸部表情图片列表", false)]
        public List<Face> faceTexList;

        [CNName("脸部皮肤", false)]
        public Renderer baseFaceSkin;

        [CNName("躯干皮肤", false)]
        public Renderer baseBodySkin;

        [CNName("套装服装列表", false)]
        public List<Cloth> clothList;

        [SerializeField]
        private Material faceMat;
        [HideInInspector]
        public string joyId = string.Empty;
        [HideInInspector]
        public string suitStr = string.Empty;
        public Material faceMatIntance;

        Transform hairDecoration;

        void OnEnable()
        {
        }

        // Use this for initialization
        void Start()
        {
            // Subscribed in Start rather than OnEnable, so the handler still runs while this
            // object is inactive and can show it again.
            SVGameManager.VisitModeChanged += OnVisitModeChanged;
        }

        void OnDestroy()
        {
            SVGameManager.VisitModeChanged -= OnVisitModeChanged;
        }

        void OnVisitModeChanged(bool visitMode)
        {
            if (visitMode == true)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 设置套装时: 头发|表情|服装|头发颜色|皮肤
        /// </summary>
        public void SetCloth(ulong _joyId,string _suitStr)
        {
            // The id and raw string are stored even when the string is rejected below.
            joyId = _joyId.ToString();
            suitStr = _suitStr;
            string[] array = suitStr.Split('|');
            // Any other field count leaves the model unchanged.
            if(array.Length == 5)
            {
                // Hair runs before hair color because SetHairSkin tints only the hair part that is
                // active.
                SetHair(array[0]);
                SetFace(array[1]);
                SetCloth(array[2]);
                SetHairSkin(array[3]);
                SetFaceSkin(array[4]);
            }
        }
        private void SetHair(string hairStr)
        {
            // GetConfById returns null for an unknown id, so reading conf.numInPrefab then throws
            // NullReferenceException.
            PlyerSuitClothConf conf = PlayerSuitClothConfManager.GetConfById(Convert.ToInt32(hairStr));
            int tarIndex = Convert.ToInt32(conf.numInPrefab);
            // Exactly the part at index numInPrefab stays active; an index outside the list hides
            // every hair part.
            for(int i = 0, count = hairList.Count; i < count; i++)
            {
                GameObject hairPart = hairList[i].hairPart.gameObject;
                hairPart.SetActive((i == tarIndex));
            }

            // The decoration child is looked up by name once and cached; it is shown only for hair
            // config id 3001.
            if (null == hairDecoration)
            {
                hairDecoration = this.transform.Find("Mod_JueSe_NvZhuJiao_TouFa_2_T0FaShi");
            }
            if (null != hairDecoration)
            {
                hairDecoration.gameObject.SetActive(conf.id == 3001);
            }
        }
        private void SetFace(string faceStr)
        {
            // A new copy of faceMat is made on each call and shared by all face renderers, so they
            // all show the same texture.
            faceMatIntance = Instantiate(faceMat) as Material;
            PlyerSuitClothConf conf = PlayerSuitClothConfManager.GetConfById(Convert.ToInt32(faceStr));
            int tarIndex = Convert.ToInt32(conf.numInPrefab);
            for (int i = 0, count = faceTexList.Count; i < count;i++)
            {
                // If no entry matches the index, the copy is still made but no renderer changes.
                if (i == tarIndex)
                {
                    Texture facePas = faceTexList[i].faceParTex;
                    foreach(Renderer render in faceRenderList)
                    {
                        faceMatIntance.SetTexture("_MainTex", facePas);
                        render.material = faceMatIntance;
                    }
                    break;
                }
            }
        }
        private void SetCloth(string clothStr)
        {
            PlyerSuitClothConf conf = PlayerSuitClothConfManager.GetConfById(Convert.ToInt32(clothStr));
            int tarIndex = Convert.ToInt32(conf.numInPrefab);
            for (int i = 0, count = clothList.Count; i < count; i++)
            {
                GameObject clothPart = clothList[i].clothPart.gameObject;
                clothPart.SetActive((i == tarIndex));
            }
        }
        private void SetHairSkin(string hairSkinStr)
        {
            PlyerSuitClothConf conf = PlayerSuitClothConfManager.GetConfById(Convert.ToInt32(hairSkinStr));
            string skinParam = conf.shaderParam;
            // shaderParam needs at least four fields in invariant-culture format; for example
            // 0.2|0.5|1|1 sets grayscale 0.2, hue 0.5, saturation 1 and value 1.
            string[] skinParamArray = skinParam.Split('|');
            for (int i = 0, count = hairList.Count; i < count; i++)
            {
                GameObject hairPart = hairList[i].hairPart.gameObject;
                // Only active parts are tinted, which is why SetHair must run first;
                // Renderer.material gives each renderer its own material instance.
                if (hairPart.activeSelf)
                {
                    foreach (string skin in skinParamArray)
                    {
                        hairPart.GetComponent<Renderer>().material.SetFloat("_GrayScaleDegree", Convert.ToSingle(skinParamArray[0], System.Globalization.CultureInfo.InvariantCulture));
                        hairPart.GetComponent<Renderer>().material.SetFloat("_Hue", Convert.ToSingle(skinParamArray[1], System.Globalization.CultureInfo.InvariantCulture));
                        hairPart.GetComponent<Renderer>().material.SetFloat("_Saturation", Convert.ToSingle(skinParamArray[2], System.Globalization.CultureInfo.InvariantCulture));
                        hairPart.GetComponent<Renderer>().material.SetFloat("_Value", Convert.ToSingle(skinParamArray[3], System.Globalization.CultureInfo.InvariantCulture));
                    }

                }
            }
        }
        private void SetFaceSkin(string faceSkinStr)
        {
            PlyerSuitClothConf conf = PlayerSuitClothConfManager.GetConfById(Convert.ToInt32(faceSkinStr));
            string skinParam = conf.shaderParam;
            string[] skinParamArray = skinParam.Split('|');

            float _grayScaleDegree = Convert.ToSingle(skinParamArray[0], System.Globalization.CultureInfo.InvariantCulture);
            float _Hue = Convert.ToSingle(skinParamArray[1], System.Globalization.CultureInfo.InvariantCulture);
            float _Saturation = Convert.ToSingle(skinParamArray[2], System.Globalization.CultureInfo.InvariantCulture);
            float _Value = Convert.ToSingle(skinParamArray[3], System.Globalization.CultureInfo.InvariantCulture);

            // Face and body receive the same four values so that the two skins match.
            baseFaceSkin.material.SetFloat("_GrayScaleDegree", _grayScaleDegree);
            baseFaceSkin.material.SetFloat("_Hue", _Hue);
            baseFaceSkin.material.SetFloat("_Saturation", _Saturation);
            baseFaceSkin.material.SetFloat("_Value", _Value);

            baseBodySkin.material.SetFloat("_GrayScaleDegree", _grayScaleDegree);
            baseBodySkin.material.SetFloat("_Hue", _Hue);
            baseBodySkin.material.SetFloat("_Saturation", _Saturation);
            baseBodySkin.material.SetFloat("_Value", _Value);
        }
    }
}
