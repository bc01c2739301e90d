/*
 * Drives one damageable block. It pops in with a scale tween, follows the sprite, text and color
 * settings broadcast by BlockSpriteManager, and shows its remaining life as text. Ball collisions
 * and OnBlockTouch both go through Damage, which clamps the hit, updates life, raises OnBlockHit
 * with the damage actually dealt and destroys the block once life drops below 1. Tutorial mode
 * shows a tap prompt and a green tint in place of the life text until life falls below the
 * maximum.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Block : MonoBehaviour {
	public TextMesh Text;
	public ParticleSystem DeathParticles;
	public ParticleSystem HitParticles;
	public Gradient ColorGradient;
	[SerializeField]
	private FloatText floatTextPrefab;
	[SerializeField]
	private bool showFloatText;
	public bool Tutorial;

	private double _life;
	private double _maxLife;
	private int _spawnPointIndex;
	private SpriteRenderer _spriteRenderer;
	private Sprite defaultSprite;
	private bool showText;
	private bool useColor;
	private Tween _tween;
	private Coroutine _textFlashCoroutine;
	private bool tutorialEnabled;
	private Sequence tutorialSequence;

	public event Action<Block> OnBlockDestroyed;
	public event Action<double> OnBlockHit;

	private Color _color {
		set {
			_spriteRenderer.color = value;
		}
		get {
			return _spriteRenderer.color;
		}
	}

	private void Awake()
	{
		_spriteRenderer = GetComponentInChildren<SpriteRenderer>(); 
		defaultSprite = _spriteRenderer.sprite;
	}

	private void Start()
	{
		_spriteRenderer.transform.localScale = Vector3.zero;
		_tween = _spriteRenderer.transform.DOScale(1f, 0.5f).SetEase(Ease.OutExpo);

		// These are static events that outlive this block, so OnDestroy removes these same
		// handlers. The calls below apply the current settings once, since the events only report
		// later changes.
		BlockSpriteManager.OnSpriteChange += SetSprite;
		BlockSpriteManager.OnTextChange += SetShowText;
		BlockSpriteManager.OnUseColorChange += SetUseColor; 

		SetSprite(BlockSpriteManager.GetCurrentSprite());
		SetShowText(BlockSpriteManager.GetShowText());
		SetUseColor(BlockSpriteManager.GetUseColor());
	}

	private void OnDestroy()
	{
		BlockSpriteManager.OnSpriteChange -= SetSprite;
		BlockSpriteManager.OnTextChange -= SetShowText;
		BlockSpriteManager.OnUseColorChange -= SetUseColor;
	}

	private void SetUseColor(bool enabled) {
		if (_spriteRenderer == null) return;
		useColor = enabled;
		_color = GetCurrentColor();
	}

	private void SetShowText(bool enabled)
	{
		if (Text == null) return;
		showText = enabled;
		if (showText)
			Text.gameObject.SetActive(true);
		else
			Text.gameObject.SetActive(false);
	}

	private void SetSprite(Sprite sprite)
	{
		if (_spriteRenderer == null) return;
		if (sprite == null)
			_spriteRenderer.sprite = defaultSprite;
		else
			_spriteRenderer.sprite = sprite;
	}

	public void EnableTutorial() {
		if (!Tutorial) return;
		tutorialEnabled = true;
		UpdateUI();
	}

	public void DisableTutorial() {
		if (!Tutorial) return;
		tutorialEnabled = false;
		UpdateUI();
	}

	public double OnBlockTouch(double damage)
	{
		HitParticles.Play();
		return Damage(damage);
	}

	public double GetLife()
	{
		return _life;
	}

	public double GetMaxLife()
	{
		return _maxLife;
	}

	public void SetLife(double value)
	{
		_life = value;
		// The first damage ends tutorial mode. Spawners call SetLife before SetMaximumLife, while
		// _maxLife is still 0, so setting the starting life does not trip this.
		if (_life < _maxLife)
			DisableTutorial();
		UpdateUI();
	}

	public void SetMaximumLife(double value)
	{
		_maxLife = value;
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (tutorialEnabled) {
			Text.text = "Tap" + Environment.NewLine + "here";
			Text.fontSize = 54;
			if (tutorialSequence == null) {
				tutorialSequence = DOTween.Sequence();
			}
			_color = new Color(0, 0.66f, 0);
		} else {
			if (tutorialSequence != null) {
				Text.transform.DOScale(0.04f, 1f).SetEase(Ease.Linear);
				tutorialSequence.Kill(false);
				tutorialSequence = null;
			}
			Text.text = _life.ToShortString();
			Text.fontSize = 60;
			_color = GetCurrentColor();
		}
	}

	private Color GetCurrentColor() {
		// The gradient is sampled at the life fraction: life 25 of max 100 samples it at 0.25.
		if (useColor) return ColorGradient.Evaluate((float)(_life / _maxLife));
		else return Color.white;
	}

	private double Damage(double amount)
	{
		// A block below 1 life is already destroyed (Destroy acts at the end of the frame), so a
		// second hit in the same frame deals nothing.
		if (_life < 1)
			return 0;

		// reduce amount to remaining life before damages
		if (_life < amount)
			amount = _life;

		// With life 5 and a hit of 8, amount becomes 5 and life drops to 0. Listeners and the
		// caller get 5, and the block is destroyed below.
		SetLife(_life - amount);

		if (OnBlockHit != null)
			OnBlockHit(amount);

		// Finishing the running tween and snapping back to scale 1 keeps repeated punches from
		// compounding into a drifting size.
		if (_tween != null) {
			_tween.Complete();
			if (!Mathf.Approximately(_spriteRenderer.transform.localScale.x, 1f)) _spriteRenderer.transform.localScale = Vector3.one;
		}
		_tween = _spriteRenderer.transform.DOPunchScale(-Vector3.one * 0.05f, 0.4f, 8, 1);

		if (_textFlashCoroutine != null)
			StopCoroutine(_textFlashCoroutine);
		// Restarting the flash on each hit keeps a single coroutine, which turns the text white
		// for 0.08 seconds and then back to black.
		_textFlashCoroutine = StartCoroutine(TextFlash(0.08f));

		if (showFloatText)
		{
			FloatText floatText = Instantiate(floatTextPrefab, transform.position, Quaternion.identity);
			floatText.transform.SetParent(transform.parent);
			floatText.SetText(amount.ToShortString());
		}

		if (_life < 1)
			DestroyBlock();
		return amount;
	}

	private IEnumerator TextFlash(float duration)
	{
		float timer = 0f;
		
		Text.color = Color.white;
		while (timer < duration) {
			timer += Time.deltaTime;
			yield return null;
		}
		Text.color = Color.black;
		_textFlashCoroutine = null;
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.GetComponent<Ball>())
		{
			var ball = other.gameObject.GetComponent<Ball>();
			// The ball gets the damage actually dealt, after clamping, not its full hit value.
			ball.OnBlockHit(Damage(ball.Upgrade.GetCurrentValue()));
		}
	}

	private void DestroyBlock()
	{
		if (OnBlockDestroyed != null)
			OnBlockDestroyed(this);

		DeathParticles.Play();
		// The particles are detached before the block is destroyed so they keep playing, and their
		// TempObject removes them later.
		DeathParticles.transform.SetParent(null, true);
		DeathParticles.GetComponent<TempObject>().StartCountdown();

		HitParticles.transform.SetParent(null, true);
		HitParticles.GetComponent<TempObject>().StartCountdown();
		Destroy(gameObject);
	}

	public void SetSpawnPointIndex(int index)
	{
		_spawnPointIndex = index;
	}

	public int GetSpawnPointIndex()
	{
		return _spawnPointIndex;
	}
}
