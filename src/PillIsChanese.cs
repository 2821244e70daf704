/*
 * Swaps seven UI images to localized sprites at Start, in the fixed index order given in the field
 * comment, so the array needs at least seven entries. Indices 0 and 2 through 5 are also resized
 * to their sprite's native size, while 1 and 6 keep their layout size.
 */
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class PillIsChanese : MonoBehaviour
{
    //0.历史最高1.失败UI2暂停3图片1 4图片2 5图片3 6商城
    public Image[] images;
    // Start is called before the first frame update
    private void Awake()
    {
       
    }
    void Start()
    {
        images[0].sprite= LanguageLocalization.GetSprite("历史最高");
        images[0].SetNativeSize();
        images[1].sprite= LanguageLocalization.GetSprite("失败UI");
        images[2].sprite= LanguageLocalization.GetSprite("暂停");
        images[2].SetNativeSize();
        images[3].sprite= LanguageLocalization.GetSprite("图片1");
        images[3].SetNativeSize();
        images[4].sprite= LanguageLocalization.GetSprite("图片2");
        images[4].SetNativeSize();
        images[5].sprite= LanguageLocalization.GetSprite("图片3");
        images[5].SetNativeSize();
        images[6].sprite= LanguageLocalization.GetSprite("商城界面");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
