/*
 * Runs a guided mission. Start defers a chain of three guide prompts that point at the bag, an
 * item slot and the man, and finishing the third saves "HasGuide". Giving the man BagM1Item2 makes
 * him run off, then calls Succ. Succ shows the success result and saves "Mission1Finsh" once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Mission16 : MissionBase
{
    public Cat Man;
    private RectTransform ManRect;

    void Start()
    {
        // Cached for Guide03, which places its prompt relative to the man's height.
        ManRect = Man.GetComponent<RectTransform>();

        CoroutineManager.Instance.DelayStart(delegate ()
        {
            Guide01();
        });
    }

    public void Btn_Man()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Any other selection, or none, leaves the click with no effect.
        if (Bag.IsSelect("BagM1Item2"))
        {
            //正确物品
            SoundManager.Instance.PlayEffect(SoundName.effect_ManSucces);
            // Locks input so the man can't be clicked again during the 3 s run to (460, -86).
            UIRoot.Instance.m_LoadingBg.raycastTarget = true;
            Bag.DeleteItem("BagM1Item2");
            Man.CatRun(new Vector2(460, -86), 3, delegate ()
            {
                Succ();
            });
        }
    }

    public override void Succ()
    {
        base.Succ();
        Window_Result.Succ();
        if (!GameDataManager.GetSetttingData("Mission1Finsh", false))
        {
            GameDataManager.SaveSetting("Mission1Finsh", "1");
        }
    }

    private void Guide01()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // The prompt positions are worked out from the bag background's rect, so they follow the
        // bag's layout rather than fixed screen points.
        UIRoot.Instance.m_Guide.InitClick(new Vector2(170, Bag.BagBg.rect.y + 160), 50, "Guide01", delegate ()
        {
            Guide02();
        }, 0, LanguageManager.Instance.GetText("180"));
    }

    private void Guide02()
    {
        Window_Bag Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        UIRoot.Instance.m_Guide.InitClick(new Vector2(20, Bag.BagBg.localPosition.y + Bag.BagBg.rect.height - 60), 40, "Guide02", delegate ()
        {
            Guide03();
        }, 0, LanguageManager.Instance.GetText("181"));
    }

    private void Guide03()
    {
        UIRoot.Instance.m_Guide.InitClick(new Vector2(-120, ManRect.localPosition.y + 50), 70, "Guide03", delegate ()
        {
            GameDataManager.SaveSetting("HasGuide", "1");
        }, 0, LanguageManager.Instance.GetText("182"));
    }
}
