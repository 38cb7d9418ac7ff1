/*
 * Drives one pooled projectile. On each activation it picks a sprite and tint from the shooter's
 * skin, moves along Dir every frame, and turns itself off after two seconds or when it hits a
 * target layer. OnTriggerEnter2D branches first on the bullet's own layer, then on the collider's
 * layer. For each target kind it runs a fixed sequence: on-hit item effects, a defence-scaled
 * damage roll, optional static discharge, crit reduction, lifesteal, percent-HP bonus damage,
 * slows and thorns. The SpecialItemEffect helpers change the Damage field in place, so every step
 * after them sees the boosted value. The owner references p or e have to be set before the object
 * is activated, because OnEnable reads them and every deactivation in this class clears them.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour 
{
	public Vector2 Dir;								// 움직일(이동) 방향 벡터

	public int Damage;								// 공격력
	/// <summary>
	/// Child object whose SpriteRenderer OnEnable restyles; its sprite is rewritten on every
	/// activation that has an owner set.
	/// </summary>
	public GameObject BulletImage;
	public bool bCrit;								// 크리티컬 적중 여부

	/// <summary>
	/// Shooter read by OnEnable and by every layer 9 and layer 11 hit branch; it is cleared by
	/// InActive and by each hit.
	/// </summary>
	public Player p;
	/// <summary>
	/// Shooter used instead of p by the layer 13 branches; for enemy-fired looks OnEnable only
	/// checks it against null, and it is cleared together with p.
	/// </summary>
	public Enemy e;
	
	/// <summary>
	/// Scratch heal amount shared by Lifesteal and Lifesteal_Enemy; it only holds a meaningful
	/// value right after one of them computes it.
	/// </summary>
	private int steal;

	/// <summary>
	/// Runs on every activation of the pooled object, so the two-second timer restarts each time
	/// and the look is rebuilt from whichever owner is set; with both p and e null, the previous
	/// sprite and tint stay.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine("InActive");					// 2초 후 자동 비활성화 타이머

		if(p != null)
		{
			// The tint goes back to white first because only two of the skin branches set a
			// colour, so a tint from an earlier use would otherwise carry over.
			BulletImage.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);

			// Solo play picks the sprite from the locally selected skin index, while other modes
			// use the owner's skinName string with its (Clone) suffix; for each sprite, the number
			// in the name is one above the Solo index.
			if(GameEngine.Mode == GameEngine.GameMode.Solo)
			{
				if(PlayerData.selectedSkin == 10)
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Star_Bullets", typeof(Sprite)) as Sprite;
				}
				else if(PlayerData.selectedSkin == 9)
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/PulseBullets", typeof(Sprite)) as Sprite;
				}
				else if(PlayerData.selectedSkin == 8)
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/ArcadeBullet", typeof(Sprite)) as Sprite;
				}
				else if(PlayerData.selectedSkin == 11)
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
					BulletImage.GetComponent<SpriteRenderer>().color = new Color(174 / 255f, 252 / 255f, 255 / 255f);
				}
				else if(PlayerData.selectedSkin == 12)
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
					BulletImage.GetComponent<SpriteRenderer>().color = new Color(255 / 255f, 0 / 255f, 0 / 255f);
				}
				else
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
				}
			}
			else
			{
				if(p.skinName == "Ezreal_11(Clone)")
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Star_Bullets", typeof(Sprite)) as Sprite;
				}
				else if(p.skinName == "Ezreal_10(Clone)")
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/PulseBullets", typeof(Sprite)) as Sprite;
				}
				else if(p.skinName == "Ezreal_9(Clone)")
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/ArcadeBullet", typeof(Sprite)) as Sprite;
				}
				else if(p.skinName == "Ezreal_12(Clone)")
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
					BulletImage.GetComponent<SpriteRenderer>().color = new Color(174 / 255f, 252 / 255f, 255 / 255f);
				}
				else if(p.skinName == "Ezreal_13(Clone)")
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
					BulletImage.GetComponent<SpriteRenderer>().color = new Color(255 / 255f, 0 / 255f, 0 / 255f);
				}
				else
				{
					BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
				}
			}
		}
		else if(e != null)
		{
			// Enemy-fired bullets choose by the engine's enemyNum and use the same index-to-sprite
			// table as the Solo player branch.
			BulletImage.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);

			if(GameEngine.engine.enemyNum == 10)
			{
				BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Star_Bullets", typeof(Sprite)) as Sprite;
			}
			else if(GameEngine.engine.enemyNum == 9)
			{
				BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/PulseBullets", typeof(Sprite)) as Sprite;
			}
			else if(GameEngine.engine.enemyNum == 8)
			{
				BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/ArcadeBullet", typeof(Sprite)) as Sprite;
			}
			else if(GameEngine.engine.enemyNum == 11)
			{
				BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
				BulletImage.GetComponent<SpriteRenderer>().color = new Color(174 / 255f, 252 / 255f, 255 / 255f);
			}
			else if(GameEngine.engine.enemyNum == 12)
			{
				BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
				BulletImage.GetComponent<SpriteRenderer>().color = new Color(255 / 255f, 0 / 255f, 0 / 255f);
			}
			else
			{
				BulletImage.GetComponent<SpriteRenderer>().sprite = Resources.Load("Bullets/Ezreal_Q_Bullet", typeof(Sprite)) as Sprite;
			}
		}

	}

	void Update () 
	{	
		Move(Dir);				// 계속해서 이동
	}


	/// <summary>
	/// Dir 방향으로 이동하는 함수.
	/// 벽에 부딫혀도 총알은 자유롭게 통과하므로 OnTriggerEnter2D를 통해서만 조정 가능하다.
	/// </summary>
	public void Move(Vector2 Dir)
	{
		// Speed is a fixed 50 units per second times Dir's length, and Translate with no Space
		// argument moves along the bullet's local axes. Example: Dir (0,1) at 60 fps moves about
		// 0.83 units per frame.
		transform.Translate(Dir.x * Time.deltaTime * 50, Dir.y * Time.deltaTime * 50, 0);
	}

		
	/// <summary>
	/// 2초 후에 강제 비활성화용 함수. 활성화될 때마다 실행된다.
	/// </summary>
	IEnumerator InActive()
	{
		// The coroutine is started by name so the hit branches can cancel it with the same string.
		// When it runs out, both owners are cleared before deactivation so the next OnEnable does
		// not pick up a stale shooter.
		yield return new WaitForSeconds (2);
		p = null;
		e = null;
		gameObject.SetActive (false);
	}


	/// <summary>
	/// TriggerEnter2D는 Player, Enemy에 부딫혔을 때 데미지를 주기 위한 스크립트 공간.
	/// 레이어를 확인해 본인(플레이어, 적)을 제외한 서로에게만 데미지를 준다.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		// 본인 레이어 불렛일 경우
		if(this.gameObject.layer == 9)
		{
			// Hit sparks appear on any collider except the one layer paired with the bullet's own
			// layer (9 skips 8, 11 skips 10, 13 skips 12), so they also appear on colliders that
			// take no damage below.
			if(col.gameObject.layer != 8)
			{
				GameEngine.engine.HitEffectPool(col.transform.position);				// 총알 타격 효과 표시
			}
		}
		else if(this.gameObject.layer == 11)
		{
			if(col.gameObject.layer != 10)
			{
				GameEngine.engine.HitEffectPool(col.transform.position);
			}
		}
		else if(this.gameObject.layer == 13)
		{
			if(col.gameObject.layer != 12)
			{
				GameEngine.engine.HitEffectPool(col.transform.position);
			}
		}

		/// <summary>
		///  PLAYER
		/// </summary>

		// 플레이어 레이어 총알일 경우
		if(this.gameObject.layer == 9)
		{
			// 플레이어에게 부딫혔을 때
			if(col.gameObject.layer == 10)
			{
				// The item 21 slow is checked before SpecialItemEffect_Player, which clears
				// bAddDamage; if the call moved above this check, the slow could never fire.
				if(p.OwnedSpecialItem[21])
				{
					if(p.bAddDamage)
					{
						col.gameObject.GetComponent<Player>().Slowed(2, 0.4f);
					}
				}

				// This must run before the damage roll, because it multiplies the Damage field
				// itself, so both the reduction below and the thorns return use the boosted value.
				SpecialItemEffect_Player(p);

				float def = col.gameObject.GetComponent<Player>().Defence;
				// Reduction is def*(1-Pierce)/(def+100) plus a flat DamageReduce, capped at 0.9 so
				// it removes at most 90%. Example: def 100, Pierce 0.2 and DamageReduce 0.1 give
				// 0.4+0.1=0.5, so Damage 80 deals 40; the int cast truncates.
				float DefCoef = ((def * (1 - p.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Player>().DamageReduce;// 관통을 일단 이렇게
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));

				// A charged static discharge deals 5 per stage level on top of the shot, or 1.5
				// times that on a crit, cut to 80% if the target owns item 35. It then clears the
				// charge and calls Charging. Example: StageLevel 4 gives 20, or 30 on a crit, or
				// 24 on a crit against item 35.
				if(p.bChargingStatic)
				{
					if(bCrit)
					{
						int static_damage = (int)((5 * GameEngine.StageLevel) * 1.5f);
						if(col.gameObject.GetComponent<Player>().OwnedSpecialItem[35])
						{
							static_damage = (int)(static_damage * 0.8f);
						}
						col.gameObject.GetComponent<Player>().Damaged(static_damage, true, true);
					}
					else
					{
						int static_damage = (5 * GameEngine.StageLevel);
						col.gameObject.GetComponent<Player>().Damaged(static_damage, false, true);
					}
					col.gameObject.GetComponent<Player>().StattikHit_Effect.SetActive (true);
					p.bChargingStatic = false;
					p.Charging ();
					p.StaticEffect.SetActive (false);
					Global.soundAudio.PlayOneShot(Global.StattikSound, 1f);
				}

				// Item 35 on the target only softens crits, to 70% of the computed damage;
				// non-crits land in full.
				if(bCrit)
				{
					if(col.gameObject.GetComponent<Player>().OwnedSpecialItem[35])
					{
						col.gameObject.GetComponent<Player>().Damaged((int)(damage * 0.7f), bCrit, false);
					}
					else
					{
						col.gameObject.GetComponent<Player>().Damaged(damage, bCrit, false);
					}
				}
				else
				{
					col.gameObject.GetComponent<Player>().Damaged(damage, bCrit, false);
				}


				// Lifesteal is fed the reduced damage as computed, before any item 35 crit cut.
				Lifesteal(p, damage);								// 라이프스틸 계산

				// Item 23 adds 8% of the target's CurrentHP, read after the main hit has landed,
				// scaled by the same DefCoef and floored at 15. Example: 500 HP with DefCoef 0.5
				// gives 20; 150 HP gives 6, which is raised to 15.
				if(p.OwnedSpecialItem[23])
				{
					damage = (int)((col.gameObject.GetComponent<Player>().CurrentHP * 0.08f) * (1 - DefCoef));
					if(damage <= 15)
					{
						damage = 15;
					}
					col.gameObject.GetComponent<Player>().Damaged(damage, false, true);
				}

				if(p.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
				}

				// Thorns on the target return 10% of this bullet's Damage, after any item boost,
				// to the shooter.
				if(col.gameObject.GetComponent<Player>().bThornsDamage)
				{
					p.Damaged((int)(Damage * 0.1f), false, true);
				}

				// Resetting the crit flag, stopping the timer and clearing both owners before
				// SetActive(false) lets the pooled object come back with no crit and no old
				// shooter.
				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
			}
			// 몬스터에게 부딫혔을 때
			else if(col.gameObject.layer == 14)
			{
				// Creatures take only the static flag; the defence roll further down does not
				// damage them and only feeds Lifesteal at half weight.
				col.gameObject.GetComponent<Creatures>().Damaged(p.bChargingStatic);
				if(p.bChargingStatic)
				{
					p.bChargingStatic = false;
					p.StaticEffect.SetActive (false);
					p.Charging ();
				}


				// SpecialItemEffect_Player is not called here, so the sheen charge is spent
				// inline: the item 21 slow first, then the stack reset and both sheen effects
				// hidden.
				if(p.bAddDamage)
				{
					if(p.OwnedSpecialItem[21])
					{
						col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
					}
					p.bAddDamage = false;
					p.nAddAttackStack = 0;
					p.SheenEffect_L.SetActive(false);
					p.SheenEffect_R.SetActive(false);
				}

				// Items 7, 22 and 26 grant SpeedUp(2, 0.2f) on a creature hit, and item 26 adds
				// AttackBuff(6, 0.2f); the non-short-circuit | evaluates all three flags.
				if(p.OwnedSpecialItem[7] | p.OwnedSpecialItem[22] | p.OwnedSpecialItem[26])
				{
					p.SpeedUp(2, 0.2f);
					if(p.OwnedSpecialItem[26])
					{
						p.AttackBuff(6, 0.2f);
					}
				}

				if(p.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Creatures>().Slowed(2f, 0.4f);
				}

				float def = col.gameObject.GetComponent<Creatures>().Defence;
				float DefCoef = ((def * (1 - p.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Creatures>().DamageReduce;// 관통을 일단 이렇게
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));
				
				// Half the reduced damage counts for lifesteal. Example: 40 reduced damage heals
				// as if 20 were dealt.
				Lifesteal(p, damage * 0.5f);

				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
			}
			// 보스에게 부딫혔을 때
			else if(col.gameObject.layer == 12)
			{
				// Same steps as the layer 10 branch but against an Enemy component, keeping the
				// item 21 slow before SpecialItemEffect_Player.
				if(p.OwnedSpecialItem[21])
				{
					if(p.bAddDamage)
					{
						col.gameObject.GetComponent<Enemy>().Slowed(2, 0.4f);
					}
				}

				SpecialItemEffect_Player(p);
				
				float def = col.gameObject.GetComponent<Enemy>().Defence;
				float DefCoef = ((def * (1 - p.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Enemy>().DamageReduce; // 관통을 밑에 하나로 묶기 위해 꼼수로 표현
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));

				if(p.bChargingStatic)
				{
					if(bCrit)
					{
						int static_damage = (int)((5 * GameEngine.StageLevel) * 1.5f);
						if(col.gameObject.GetComponent<Enemy>().OwnedSpecialItem[35])
						{
							static_damage = (int)(static_damage * 0.8f);
						}
						col.gameObject.GetComponent<Enemy>().Damaged(static_damage, true, true);
					}
					else
					{
						int static_damage = (5 * GameEngine.StageLevel);
						col.gameObject.GetComponent<Enemy>().Damaged(static_damage, false, true);
					}
					col.gameObject.GetComponent<Enemy>().StattikHit_Effect.SetActive (true);
					p.bChargingStatic = false;
					p.Charging ();
					p.StaticEffect.SetActive (false);
					Global.soundAudio.PlayOneShot(Global.StattikSound, 1f);
				}

				if(bCrit)
				{
					if(col.gameObject.GetComponent<Enemy>().OwnedSpecialItem[35])
					{
						col.gameObject.GetComponent<Enemy>().Damaged((int)(damage * 0.7f), bCrit, false);
					}
					else
					{
						col.gameObject.GetComponent<Enemy>().Damaged(damage, bCrit, false);
					}
				}
				else
				{
					col.gameObject.GetComponent<Enemy>().Damaged(damage, bCrit, false);
				}
				

				Lifesteal(p, damage);								// 라이프스틸 계산

				if(p.OwnedSpecialItem[23])
				{
					damage = (int)((col.gameObject.GetComponent<Enemy>().CurrentHP * 0.08f) * (1 - DefCoef));
					if(damage <= 15)
					{
						damage = 15;
					}
					col.gameObject.GetComponent<Enemy>().Damaged(damage, false, true);
				}

				if(p.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Enemy>().Slowed(2f, 0.4f);
				}
				
				// Thorns on the boss return 10% of Damage to p.
				if(col.gameObject.GetComponent<Enemy>().bThornsDamage)
				{
					p.Damaged((int)(Damage * 0.1f), false, true);
				}

				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
			}

		}

		/// <summary>
		///  ENEMY NORMAL
		/// </summary>

		// 몬스터 레이어 총알일 경우
		else if(this.gameObject.layer == 11)
		{
			// 플레이어에게 부딫혔을 때
			if(col.gameObject.layer == 8)
			{
				// Layer 11 bullets read every shooter stat from p, not e, so p has to be set when
				// one of these is fired or these lines dereference null.
				if(p.OwnedSpecialItem[21])
				{
					if(p.bAddDamage)
					{
						col.gameObject.GetComponent<Player>().Slowed(2, 0.4f);
					}
				}

				SpecialItemEffect_Player(p);

				float def = col.gameObject.GetComponent<Player>().Defence;
				float DefCoef = ((def * (1 - p.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Player>().DamageReduce;// 관통을 일단 이렇게
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));

				if(p.bChargingStatic)
				{
					if(bCrit)
					{
						int static_damage = (int)((5 * GameEngine.StageLevel) * 1.5f);
						if(col.gameObject.GetComponent<Player>().OwnedSpecialItem[35])
						{
							static_damage = (int)(static_damage * 0.8f);
						}
						col.gameObject.GetComponent<Player>().Damaged(static_damage, true, true);
					}
					else
					{
						int static_damage = (5 * GameEngine.StageLevel);
						col.gameObject.GetComponent<Player>().Damaged(static_damage, false, true);
					}
					col.gameObject.GetComponent<Player>().StattikHit_Effect.SetActive (true);
					p.bChargingStatic = false;
					p.Charging ();
					p.StaticEffect.SetActive (false);
					Global.soundAudio.PlayOneShot(Global.StattikSound, 1f);
				}

				if(bCrit)
				{
					if(col.gameObject.GetComponent<Player>().OwnedSpecialItem[35])
					{
						col.gameObject.GetComponent<Player>().Damaged((int)(damage * 0.7f), bCrit, false);
					}
					else
					{
						col.gameObject.GetComponent<Player>().Damaged(damage, bCrit, false);
					}
				}
				else
				{
					col.gameObject.GetComponent<Player>().Damaged(damage, bCrit, false);
				}
				

				Lifesteal(p, damage);								// 라이프스틸 계산

				if(p.OwnedSpecialItem[23])
				{
					damage = (int)((col.gameObject.GetComponent<Player>().CurrentHP * 0.08f) * (1 - DefCoef));
					if(damage <= 15)
					{
						damage = 15;
					}
					col.gameObject.GetComponent<Player>().Damaged(damage, false, true);
				}

				if(p.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
				}
				
				if(col.gameObject.GetComponent<Player>().bThornsDamage)
				{
					p.Damaged((int)(Damage * 0.1f), false, true);
				}

				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
			}
			// 몬스터에게 부딫혔을 때
			else if(col.gameObject.layer == 14)
			{
				// Same creature handling as the layer 9 branch, again spending p's static and
				// sheen state.
				col.gameObject.GetComponent<Creatures>().Damaged(p.bChargingStatic);
				if(p.bChargingStatic)
				{
					p.bChargingStatic = false;
					p.StaticEffect.SetActive (false);
					p.Charging ();
				}

				if(p.bAddDamage)
				{
					if(p.OwnedSpecialItem[21])
					{
						col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
					}
					p.bAddDamage = false;
					p.nAddAttackStack = 0;
					p.SheenEffect_L.SetActive(false);
					p.SheenEffect_R.SetActive(false);
				}

				if(p.OwnedSpecialItem[7] | p.OwnedSpecialItem[22] | p.OwnedSpecialItem[26])
				{
					p.SpeedUp(2, 0.2f);
					if(p.OwnedSpecialItem[26])
					{
						p.AttackBuff(6, 0.2f);
					}
				}

				if(p.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Creatures>().Slowed(2f, 0.4f);
				}

				float def = col.gameObject.GetComponent<Creatures>().Defence;
				float DefCoef = ((def * (1 - p.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Creatures>().DamageReduce;// 관통을 일단 이렇게
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));

				Lifesteal(p, damage * 0.5f);
				
				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
			}
		}

		/// <summary>
		///  ENEMY BOSS
		/// </summary>

		// 몬스터 레이어 총알일 경우
		else if(this.gameObject.layer == 13)
		{
			// 플레이어에게 부딫혔을 때
			if(col.gameObject.layer == 8)
			{
				// Layer 13 bullets take all shooter stats from e and use SpecialItemEffect_Enemy
				// and Lifesteal_Enemy; otherwise the steps match the player-fired branch.
				if(e.OwnedSpecialItem[21])
				{
					if(e.bAddDamage)
					{
						col.gameObject.GetComponent<Player>().Slowed(2, 0.4f);
					}
				}

				SpecialItemEffect_Enemy(e);

				float def = col.gameObject.GetComponent<Player>().Defence;
				float DefCoef = ((def * (1 - e.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Player>().DamageReduce;// 관통을 일단 이렇게
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));

				if(e.bChargingStatic)
				{
					if(bCrit)
					{
						int static_damage = (int)((5 * GameEngine.StageLevel) * 1.5f);
						if(col.gameObject.GetComponent<Player>().OwnedSpecialItem[35])
						{
							static_damage = (int)(static_damage * 0.8f);
						}
						col.gameObject.GetComponent<Player>().Damaged(static_damage, true, true);
					}
					else
					{
						int static_damage = (5 * GameEngine.StageLevel);
						col.gameObject.GetComponent<Player>().Damaged(static_damage, false, true);
					}
					col.gameObject.GetComponent<Player>().StattikHit_Effect.SetActive (true);
					e.bChargingStatic = false;
					e.Charging ();
					e.StaticEffect.SetActive (false);
					Global.soundAudio.PlayOneShot(Global.StattikSound, 1f);
				}

				if(bCrit)
				{
					if(col.gameObject.GetComponent<Player>().OwnedSpecialItem[35])
					{
						col.gameObject.GetComponent<Player>().Damaged((int)(damage * 0.7f), bCrit, false);
					}
					else
					{
						col.gameObject.GetComponent<Player>().Damaged(damage, bCrit, false);
					}
				}
				else
				{
					col.gameObject.GetComponent<Player>().Damaged(damage, bCrit, false);
				}
				

				Lifesteal_Enemy(e, damage);								// 라이프스틸 계산

				if(e.OwnedSpecialItem[23])
				{
					damage = (int)((col.gameObject.GetComponent<Player>().CurrentHP * 0.08f) * (1 - DefCoef));
					if(damage <= 15)
					{
						damage = 15;
					}
					col.gameObject.GetComponent<Player>().Damaged(damage, false, true);
				}
				
				if(e.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Player>().Slowed(2f, 0.4f);
				}

				if(col.gameObject.GetComponent<Player>().bThornsDamage)
				{
					// Thorns here return 20% of Damage to e, twice the share used in the other
					// branches.
					e.Damaged((int)(Damage * 0.2f), false, true);
				}

				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
				// This runs after this bullet has been deactivated; the method still continues to
				// this line and hides the target's BansheeEffect.
				col.gameObject.GetComponent<Player>().BansheeEffect.SetActive (false);
			}
			// 몬스터에게 부딫혔을 때
			else if(col.gameObject.layer == 14)
			{
				// Creature hit from an e-owned bullet, spending e's static charge and sheen state
				// the same way p's are spent above.
				col.gameObject.GetComponent<Creatures>().Damaged(e.bChargingStatic);
				if(e.bChargingStatic)
				{
					e.bChargingStatic = false;
					e.StaticEffect.SetActive (false);
					e.Charging ();
				}

				if(e.bAddDamage)
				{
					if(e.OwnedSpecialItem[21])
					{
						col.gameObject.GetComponent<Creatures>().Slowed(2, 0.4f);
					}
					e.bAddDamage = false;
					e.nAddAttackStack = 0;
					e.SheenEffect_L.SetActive(false);
					e.SheenEffect_R.SetActive(false);
				}

				if(e.OwnedSpecialItem[7] | e.OwnedSpecialItem[22] | e.OwnedSpecialItem[26])
				{
					e.SpeedUp(2, 0.2f);
					if(e.OwnedSpecialItem[26])
					{
						e.AttackBuff(6, 0.2f);
					}
				}

				if(e.OwnedSpecialItem[31])
				{
					col.gameObject.GetComponent<Creatures>().Slowed(2f, 0.4f);
				}

				float def = col.gameObject.GetComponent<Creatures>().Defence;
				float DefCoef = ((def * (1 - e.Pierce)) / (def + 100)) + col.gameObject.GetComponent<Creatures>().DamageReduce;// 관통을 일단 이렇게
				if(DefCoef >= 0.9f)
				{
					DefCoef = 0.9f;
				}
				int damage = (int)(Damage * (1 - DefCoef));

				// Half the reduced damage feeds Lifesteal_Enemy, as in the p-owned creature
				// branches.
				Lifesteal_Enemy(e, damage * 0.5f);
				
				bCrit = false;										// 타격 완료시 크리티컬 f
				StopCoroutine("InActive");							// 타겟으로 선정한 플레이어가 있다면 즉시 반환
				p = null;
				e = null;
				this.gameObject.SetActive(false);					// 타격 했으니까 삭제
			}
		}
	}

	/// <summary>
	/// 플레이어의 라이프스틸 계산. 준 데미지에 비례해 체력을 회복하고,
	/// 해당 아이템 소지 시 최대 체력을 넘는 회복량은 보호막으로 전환한다.
	/// </summary>
	void Lifesteal(Player p, float dmg)
	{
		// The heal is dmg times LifeSteal, times 1.3 with item 36, truncated to int. Example: dmg
		// 100 and LifeSteal 0.1 heal 10, or 13 with item 36. With LifeSteal at 0 or below nothing
		// happens, not even the label.
		if(p.LifeSteal > 0)
		{
			if(p.OwnedSpecialItem[36])
			{
				steal = (int)(dmg * p.LifeSteal * 1.3f);
			}
			else
			{
				steal = (int)(dmg * p.LifeSteal);
			}

			// With item 27, the part of the heal that would pass HPMax goes into the shield,
			// capped at 10 per stage level; ShieldMax is set to that same cap each time, so both
			// clamps give the same limit. Example: HP 95 of 100, a heal of 13 and StageLevel 2 add
			// 8 shield, capped at 20.
			if(p.OwnedSpecialItem[27] && p.CurrentHP + steal >= p.HPMax)
			{
				int overHeal = p.CurrentHP + steal - p.HPMax;
				p.shield += overHeal;
				p.bShield = true;
				p.ShieldMax = 10 * GameEngine.StageLevel;
				if(p.shield >= 10 * GameEngine.StageLevel)
				{
					p.shield = 10 * GameEngine.StageLevel;
				}
				if(p.shield >= p.ShieldMax)
				{
					p.shield = p.ShieldMax;
				}
			}

			// CurrentHP still receives the whole heal after the shield step, and HPStatus is
			// called afterwards.
			GameEngine.engine.LabelPool(false, true, false, false, steal, p.transform.position, 0);
			p.CurrentHP += steal;
			p.HPStatus();
		}
	}

	/// <summary>
	/// 위와 동일한 함수, Enemy파일에 있는 변수들을 사용한다.
	/// </summary>
	void Lifesteal_Enemy(Enemy e, float dmg)
	{
		// Same steps on the Enemy's fields, writing the same steal field as Lifesteal.
		if(e.LifeSteal > 0)
		{
			if(e.OwnedSpecialItem[36])
			{
				steal = (int)(dmg * e.LifeSteal * 1.3f);
			}
			else
			{
				steal = (int)(dmg * e.LifeSteal);
			}

			if(e.OwnedSpecialItem[27] && e.CurrentHP + steal >= e.HPMax)
			{
				int overHeal = e.CurrentHP + steal - e.HPMax;
				e.shield += overHeal;
				e.bShield = true;
				e.ShieldMax = 10 * GameEngine.StageLevel;
				if(e.shield >= 10 * GameEngine.StageLevel)
				{
					e.shield = 10 * GameEngine.StageLevel;
				}
				if(e.shield >= e.ShieldMax)
				{
					e.shield = e.ShieldMax;
				}
			}

			GameEngine.engine.LabelPool(false, true, false, false, steal, e.transform.position, 0);
			e.CurrentHP += steal;
			e.HPStatus();
		}
	}

	/// <summary>
	/// 플레이어의 데미지가 증가하는 아이템 특수효과.
	/// 총알을 다른 아이템으로 대체한다면 여기에 조건을 추가하여 적용시켜주면 된다.
	/// </summary>
	/// <param name="p">P.</param>
	void SpecialItemEffect_Player(Player p)
	{
		// A pending sheen charge multiplies Damage once: item 22 doubles it, otherwise item 21 or
		// 5 gives 1.5 times, truncated. The charge is then spent, the stack reset and both sheen
		// effects hidden. Example: Damage 45 becomes 90 or 67.
		if(p.bAddDamage)
		{
			if(p.OwnedSpecialItem[22])										// 1차 테스트 - 파괴된 팬텀 플로플은 데미지 2배
			{
				Damage *= 2;
			}
			else if(p.OwnedSpecialItem[21] | p.OwnedSpecialItem[5])					// 2차 테스트 - 액틱스 상자 & 지실의 물집은 데미지 1.5배
			{
				Damage = (int)(Damage * 1.5f);
			}
			
			p.bAddDamage = false;
			p.nAddAttackStack = 0;
			p.SheenEffect_L.SetActive (p.bAddDamage);
			p.SheenEffect_R.SetActive (p.bAddDamage);
		}
		
		if(p.OwnedSpecialItem[7] | p.OwnedSpecialItem[22] | p.OwnedSpecialItem[26])					// 잽싼 페이드샤프트 | 파팬텀 | 유령칼날 - 타격 시 이동속도 상승
		{
			p.SpeedUp(2, 0.2f);
			if(p.OwnedSpecialItem[26])												// 유령칼날은 타격 시 공격력도 상승
			{
				p.AttackBuff(6, 0.24f);
			}
		}
		
		// Dominic adds 20% when the opponent's HPMax is above the holder's: the Solo enemy, or in
		// PVP whichever of Player_1 and Player_2 is not p. In any other mode nothing changes. It
		// runs after the sheen multiplier, so both stack: 50 doubled to 100, then 120.
		if(p.bDominic)													// 도미닉 액션 - 타격대상 몬스터의 체력이 나의 체력보다 높은 경우 데미지 +20%
		{
			if(GameEngine.Mode == GameEngine.GameMode.Solo)
			{
				if(GameEngine.Enemy.GetComponent<Enemy>().HPMax > p.HPMax)
				{
					Damage = (int)(Damage * 1.2f);
				}
			}
			else if(GameEngine.Mode == GameEngine.GameMode.PVP)				// PVP 상태인 경우
			{
				if(p.gameObject == GameEngine.Player_1)								// 아이템 소지자가 플레이어 1인 경우
				{
					if(GameEngine.Player_2.GetComponent<Player>().HPMax > p.HPMax)
					{
						Damage = (int)(Damage * 1.2f);
					}
				}
				else if(p.gameObject == GameEngine.Player_2)
				{
					if(GameEngine.Player_1.GetComponent<Player>().HPMax > p.HPMax)
					{
						Damage = (int)(Damage * 1.2f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 위와 동일한 함수, Enemy파일에 있는 변수들을 사용한다.
	/// </summary>
	/// <param name="e">E.</param>
	void SpecialItemEffect_Enemy(Enemy e)
	{
		if(e.bAddDamage)
		{
			if(e.OwnedSpecialItem[22])										// 1차 테스트 - 파괴된 팬텀 플로플은 데미지 2배
			{
				Damage *= 2;
			}
			else if(e.OwnedSpecialItem[21] | e.OwnedSpecialItem[5])					// 2차 테스트 - 액틱스 상자 & 지실의 물집은 데미지 1.5배
			{
				Damage = (int)(Damage * 1.5f);
			}
			
			e.bAddDamage = false;
			e.nAddAttackStack = 0;
			e.SheenEffect_L.SetActive (e.bAddDamage);
			e.SheenEffect_R.SetActive (e.bAddDamage);
		}
		
		if(e.OwnedSpecialItem[7] | e.OwnedSpecialItem[22] | e.OwnedSpecialItem[26])					// 잽싼 페이드샤프트 | 파팬텀 | 유령칼날 - 타격 시 이동속도 상승
		{
			e.SpeedUp(2, 0.2f);
			if(e.OwnedSpecialItem[26])												// 유령칼날은 타격 시 공격력도 상승
			{
				e.AttackBuff(6, 0.24f);
			}
		}
		
		// The enemy version always compares against Player_1, in every mode.
		if(e.bDominic)													// 도미닉 액션 - 타격대상 몬스터의 체력이 나의 체력보다 높은 경우 데미지 +20%
		{
			if(GameEngine.Player_1.GetComponent<Player>().HPMax > e.HPMax)
			{
				Damage = (int)(Damage * 1.2f);
			}
		}
	}
}
