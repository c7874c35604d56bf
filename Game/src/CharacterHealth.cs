/*
 * Extends Health with a health bar that updates and briefly shows after every heal or hit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterHealth : Health
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Image fillImage;

    private void Awake()
    {
        canvas.worldCamera = Camera.main;
    }

    public override void Heal(int healthGain)
    {
        base.Heal(healthGain);

        UpdateHealthBar();
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);

        UpdateHealthBar();
    }

    private void UpdateHealthBar()
    {
        fillImage.fillAmount = health.percentage;

        // Timeline: both images fade in from 0 to 0.25 s and hold until 1.25 s, then the
        // background fades out by 1.5 s and the fill by 1.75 s.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(fillImage.DOFade(1, .25f));
        sequence.Insert(0, backgroundImage.DOFade(1, .25f));

        sequence.AppendInterval(1f);
        sequence.Append(fillImage.DOFade(0, .5f));
        sequence.Insert(1.25f, backgroundImage.DOFade(0, .25f));
    }
}
