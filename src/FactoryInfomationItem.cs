/*
 * Fills one row of a factory detail panel: each setter writes a number or text into the child
 * "Num" label, adding a "+ " prefix on every row but index 0, and can tint or hide the row.
 */
using UnityEngine;

// 공장 상세정보 어빌리티 아이템
public class FactoryInfomationItem : MonoBehaviour
{
    private UILabel m_pLabel;

    void Awake()
    {
        // Setters repeat this lookup while the label is unset, so they still work when called
        // before Awake.
        this.m_pLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
    }

    // 정상 값 설정
    public void SetValue(int index, int iNum)
    {
        if (!this.m_pLabel)
        {
            this.m_pLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
        }

        // For example, index 2 with iNum 1500 shows "+ " followed by NumberSpacing's text for
        // 1500.
        this.m_pLabel.text = (index == 0 ? string.Empty : "+ ") + GlobalVariable.Instance.NumberSpacing(iNum, true);
    }

    // 예정된 레벨업 보너스가 포함된 값 설정
    public void SetValueWithBonus(int index, int iNum, int bonus)
    {
        if (!this.m_pLabel)
        {
            this.m_pLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
        }

        // Shows the sum, so iNum 100 with bonus 20 displays 120.
        this.m_pLabel.text = (index == 0 ? string.Empty : "+ ") + GlobalVariable.Instance.NumberSpacing(iNum + bonus, true);
    }

    // 특수항목 값 설정
    public void SetValue(int index, string text)
    {
        if (!this.m_pLabel)
        {
            this.m_pLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
        }
        
        this.m_pLabel.text = (index == 0 ? string.Empty : "+ ") + text;
    }

    public void SetColor(Color color)
    {
        if (!this.m_pLabel)
        {
            this.m_pLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
        }

        this.m_pLabel.applyGradient = true;
        // Only the bottom gradient color is changed here.
        this.m_pLabel.gradientBottom = color;
    }

    // Active 설정
    public void SetActive(bool bFlag)
    {
        this.transform.gameObject.SetActive(bFlag);
    }
}
