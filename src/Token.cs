/*
 * Drives one puzzle-board tile: its grid cell, kind, hit points, health look, freezing, combo
 * highlight, striker particle, break sound and mouse cursor. Initialize and ReType copy settings
 * from a prefab Token, derive the kind flags in SetTokenTypes, and take the health look from the
 * linked character in CheckCharState; SetBlank and Deactivate empty the tile again. The health
 * look is a sideways UV shift across a texture strip, and ChangeTokenState moves the UVs by the
 * gap between old and new state, so m_tokenState has to agree with how far the current mesh has
 * been shifted. GetHit counts hit points down and calls PlayDestroyFX at zero, which arms the
 * timer Update uses to play one shatter sound.
 */
using UnityEngine;

public class Token : MonoBehaviour
{
	#region Enums

	/// <summary>
	/// Kinds of tile. SetTokenTypes sorts them into attack, base and XP groups, and the Is...Type
	/// helpers group each class's three kinds; the skull kinds belong to neither.
	/// </summary>
	public enum TokenType
	{
		Fighter,
		FighterBase,
		Healer,
		HealerBase,
		Archer,
		ArcherBase,
		Mage,
		MageBase,
		Enemy,
		Blank,
		PlayerSpecial,
		EnemySpecial,
		EnemyBase,
		FighterXP,
		ArcherXP,
		MageXP,
		HealerXP,
		FighterSkull,
		HealerSkull,
		ArcherSkull,
		MageSkull
	}

	public enum SpecialType
	{
		None = 0,
		Weaken,
		Poison,
		Blind,
		ArmorPierce,
		Silence,
		Freeze,
		LifeSteal,
		Bomb,
		Wall,
		CriticalStrike,
		Haste,
		Restore,
		NetherBreath
	}

	/// <summary>
	/// Health look of the tile. Relative to Normal, ChangeTokenState shows Cracked at 1/16 of the
	/// texture width to the right and Shattered at 2/16.
	/// </summary>
	public enum TokenState
	{
		Normal,
		Cracked,
		Shattered,
	}

	public enum SelectState
	{
		Selected,
		Unselected,
	}

	#endregion

	#region Data Members

	public Mesh m_mesh;
	public TokenType m_type;
	public SpecialType m_specialType;
	/// <summary>
	/// Copied from the prefab, and reset to NotTracked whenever the tile is emptied.
	/// </summary>
	public GameStats.TokenStats m_tokenStatType = GameStats.TokenStats.NotTracked;
	/// <summary>
	/// Whether the tile may be dragged; the mouse handlers show the open hand only when it is true.
	/// </summary>
	public bool m_canMove = true;
	public int m_maxHP = 1;
	/// <summary>
	/// Hits left; GetHit lowers it and destroys the tile at 0, and Initialize and ReType refill it
	/// from the prefab's m_maxHP.
	/// </summary>
	private int m_currentHP = 1;
	public bool m_isSpecial = false;
	public bool m_isPlayerBaseSkull = false;
	private int m_ID;
	/// <summary>
	/// Grid cell, set by Initialize and changed by SwapToken.
	/// </summary>
	private int m_row;
	private int m_column;
	private Vector2[] m_normalUV;
	private Vector2[] m_crackedUV;
	private Vector2[] m_shatteredUV;
	/// <summary>
	/// Scale from Awake, put back by Initialize and on deselect so that any scale change left on
	/// the transform is undone.
	/// </summary>
	private Vector3 m_startScale;

	private SelectState m_selectState = SelectState.Unselected;
	private TokenState m_tokenState = TokenState.Normal;
	private Actor m_char;
	private bool m_isBaseToken;
	private bool m_isAttackToken;
	private bool m_isXPToken;
	private bool m_partOfCombo;
	/// <summary>
	/// Break sound timer: PlayDestroyFX sets m_doBreak, and Update adds unpaused frame time to
	/// m_currentBreakTime until it reaches m_randBreakTime.
	/// </summary>
	private bool m_doBreak;
	private float m_randBreakTime;
	private float m_currentBreakTime;
	public AudioClip[] m_audioGlassShatter;
	public AudioClip[] m_audioStoneShatter;
	/// <summary>
	/// Picks glass over stone clips for the break sound; PlayDestroyFX sets it false for base
	/// tiles.
	/// </summary>
	private bool m_doGlassShatter;

	private bool m_isFrozen = false;
	private bool m_tutorialActive;

	/// <summary>
	/// Spawned objects parented to the mesh child: m_highlight exists while m_partOfCombo is true,
	/// and m_particle is the striker effect SetStrikerFX replaces.
	/// </summary>
	private GameObject m_highlight;
	private GameObject m_particle;

	#endregion

	#region Properties

	public bool isFrozen
	{
		get { return m_isFrozen; }
	}

	public bool doBreak
	{
		set { m_doBreak = value; }
		get { return m_doBreak; }
	}

	public bool isBaseToken
	{
		get
		{
			return m_isBaseToken;
		}
	}

	public bool partOfCombo
	{
		get { return m_partOfCombo; }
	}

	public bool isPlayerBaseSkull
	{
		get
		{
			return m_isPlayerBaseSkull;
		}
	}

	public bool isAttackToken
	{
		get
		{
			return m_isAttackToken;
		}
	}

	public bool isXPToken
	{
		get { return m_isXPToken; }
	}

	public Actor myChar
	{
		get
		{
			return m_char;
		}
		set
		{
			m_char = value;
		}
	}

	public Mesh myMesh
	{
		get
		{
			return m_mesh;
		}
	}

	public TokenState myState
	{
		get
		{
			return m_tokenState;
		}
	}

	public SelectState mySelectState
	{
		get
		{
			return m_selectState;
		}
	}

	public TokenType type
	{
		get 
		{
			return m_type;
		}
	}

	public int id
	{
		get
		{
			return m_ID;
		}
	}

	public int row
	{
		get
		{
			return m_row;
		}
	}

	public int col
	{
		get
		{
			return m_column;
		}
	}

	public int currentHP
	{
		get
		{
			return m_currentHP;
		}
	}

	public int maxHP
	{
		get
		{
			return m_maxHP;
		}
	}

	public bool tutorial
	{
		set
		{
			m_tutorialActive = value;
		}
		get
		{
			return m_tutorialActive;
		}
	}

	public bool doGlassShatter
	{
		get
		{
			return m_doGlassShatter;
		}
		set
		{
			m_doGlassShatter = value;
		}
	}

	#endregion

	#region Unity Inspector Variables

	/// <summary>
	/// Child that holds the mesh; this class edits its mesh, UVs, position and rigidbody, and
	/// parents highlights and particles to it.
	/// </summary>
	public MeshFilter m_renderer;
	
	#endregion

	#region Unity Methods

	private void Awake()
	{
		// Captured before any Initialize, so each setup starts from the scale the tile was placed
		// with.
		m_startScale = this.transform.localScale;
	}

	#endregion

	/// <summary>
	/// Sets a tile up at a grid cell from the prefab Token myToken. Kind flags are not copied but
	/// derived by SetTokenTypes, and CheckCharState then reads the character, so m_char must be
	/// set, by this call or earlier, unless the tile is Blank or bonus mode is on.
	/// </summary>
	public void Initialize(Token myToken, Vector3 position, int ID, int row, int col, Actor myChar)
	{
		transform.position = position;
		transform.localScale = m_startScale;
		m_ID = ID;
		m_row = row;
		m_column = col;
		m_type = myToken.type;
		m_specialType = myToken.m_specialType;
		m_currentHP = myToken.m_maxHP;
		m_maxHP = myToken.m_maxHP;
		m_canMove = myToken.m_canMove;
		m_isPlayerBaseSkull = myToken.isPlayerBaseSkull;
		m_tokenStatType = myToken.m_tokenStatType;

		// A char will already be passed in for enemies at start, so we don't want to overwrite
		// it with a null pointer out of the gate.
		if (myChar != null)
		{
			m_char = myChar;
		}

		// A Blank tile shows no mesh, and m_mesh keeps whatever it held before.
		if (myToken.type != TokenType.Blank)
		{
			m_renderer.mesh = myToken.myMesh;
			m_mesh = myToken.myMesh;
		}
		else
		{
			m_renderer.mesh = null;
		}

		// Per-tile delay of 0 to 0.2 seconds before Update plays the break sound, so tiles broken
		// together sound at slightly different times.
		m_randBreakTime = Random.Range(0f, 0.2f);//If this number changes, then the shatter time must also change on the animation clips

		SetTokenTypes();
		
		CheckCharState();

		// Only player attack tiles carry a striker particle, and SetStrikerFX treats their
		// character as a Character.
		if (m_isAttackToken && m_type != TokenType.Enemy)
		{
			SetStrikerFX(true);
		}
	}

	/// <summary>
	/// Turns this tile into another kind in place, keeping position, ID and grid cell. The state is
	/// set to Normal without moving UVs because the mesh assigned below replaces the shifted one;
	/// CheckCharState then applies the new character's look.
	/// </summary>
	public void ReType(Token newToken, Actor newChar)
	{
		m_tokenState = TokenState.Normal;

        // Thawing first clears m_oldMesh, so a later thaw cannot bring back the previous kind's
        // mesh over the new one.
        if (m_isFrozen)
        {
            Freeze(false);
        }

        RemoveHighlight();

		m_canMove = newToken.m_canMove;
		m_isPlayerBaseSkull = newToken.isPlayerBaseSkull;
		m_currentHP = newToken.m_maxHP;
		m_maxHP = newToken.m_maxHP;
		// Unlike Initialize, a null newChar does replace the current character here.
		m_char = newChar; 
		m_isSpecial = newToken.m_isSpecial;
		m_isBaseToken = newToken.isBaseToken;
		m_isAttackToken = newToken.isAttackToken;
		m_isXPToken = newToken.isXPToken;
		m_type = newToken.type;
		m_specialType = newToken.m_specialType;
		m_tokenStatType = newToken.m_tokenStatType;
		m_renderer.mesh = newToken.myMesh;
		m_mesh = newToken.myMesh;

		SetTokenTypes();

        CheckCharState();

		if (m_isAttackToken && m_type != TokenType.Enemy)
		{
			SetStrikerFX(true);
        }

    }

    /// <summary>
    /// Makes the tile's look match its character: freeze status is handled first, then Weak shows
    /// Cracked, Dead shows Shattered and Normal shows Normal. Blank tiles and bonus mode always
    /// show Normal.
    /// </summary>
    public void CheckCharState()
    {
		bool bonusMode = false;

		// With no puzzle manager, bonus mode counts as off.
		if (PuzzleManager.m_puzzleManager != null)
		{
			if (PuzzleManager.m_puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.BonusMode)
			{
				bonusMode = true;
			}
		}                               

		if(m_type == TokenType.Blank || bonusMode)
		{
            if (m_tokenState != TokenState.Normal)
            {
                ChangeTokenState(TokenState.Normal);
            }
		}
		else
		{
			Actor.State charState = m_char.myState; 

			if(myChar.currentStatus == Actor.StatusEffect.Freeze && m_isFrozen == false)
			{
				Freeze(true);
			}
			else if(myChar.currentStatus != Actor.StatusEffect.Freeze && m_isFrozen == true)
			{
				// The token's own mesh is back after the thaw, so the check repeats to apply the
				// health look; it cannot loop, since m_isFrozen is now false and the status is not
				// Freeze, so neither freeze branch fires again.
				Freeze(false);
				CheckCharState();
				return;
			}
			else if(m_isFrozen)
			{
				// The frozen mesh shows no crack, so the character's state waits for the thaw,
				// which restores the token's own mesh.
			}
			else if(charState == Actor.State.Weak && m_tokenState != TokenState.Cracked)
			{
				ChangeTokenState(TokenState.Cracked);
			}
			else if(charState == Actor.State.Dead)
			{
				ChangeTokenState(TokenState.Shattered);
			}
			else
			{
				// A Weak character whose tile is already Cracked lands here and changes nothing.
				if(charState == Actor.State.Normal && m_tokenState != TokenState.Normal)
				{
					ChangeTokenState(TokenState.Normal);
				}
			}
		}
    }

	/// <summary>
	/// Empties the tile: no mesh, character, highlight, kind flags, striker particle or pending
	/// break sound, with the collider back on. m_type, m_ID and the grid cell are left as they
	/// were.
	/// </summary>
	public void Deactivate()
	{	
        if (m_isFrozen)
        {
            Freeze(false);
        }
		
		m_renderer.mesh = null;
		
		RemoveHighlight();

		m_char = null;
		m_isSpecial = false;
		m_isBaseToken = false;
		m_isAttackToken = false;
		m_isXPToken = false;
		m_tokenStatType = GameStats.TokenStats.NotTracked;
		
		ChangeTokenState(TokenState.Normal);	
		
		// The mesh child has its own rigidbody, so it is pulled back onto the tile and stopped.
		m_renderer.transform.position = this.transform.position;
		m_renderer.rigidbody.velocity = Vector3.zero;

		m_doBreak = false;
		m_currentBreakTime = 0;
		
		TouchState(true);
		SetStrikerFX(false);
	}

	/// <summary>
	/// Counts down the break delay and plays one shatter sound; the timer only advances while the
	/// active game is not paused.
	/// </summary>
	private void Update()
	{   
		if(m_doBreak)
		{
            bool gameIsPaused = false;

            // Pause is read from the tutorial manager or the main game manager, depending on the
            // tutorial flag.
            if (m_tutorialActive)
            {
                if (TutorialManager.m_gameManager.gameState == TutorialManager.GameState.Paused)
                {
                    gameIsPaused = true;
                }
            }
            else
            {
                if (GameManager.m_gameManager.gameState == GameManager.GameState.Paused)
                {
                    gameIsPaused = true;
                }
            }

            if (!gameIsPaused)//Don't break apart if the game is paused
            {
                m_currentBreakTime += Time.deltaTime;//To replicate the falling which will be part of the destroy animation
                if (m_currentBreakTime >= m_randBreakTime)
                {
                    m_currentBreakTime = 0;//reset so doesn't play again
                    m_doBreak = false;

                    if (m_doGlassShatter)
                    {
                        // Random.Range with ints excludes the upper bound, so any index from 0 to
                        // Length - 1 can be picked.
                        int randSound = Random.Range(0, m_audioGlassShatter.Length);
                        AudioClip sound = m_audioGlassShatter[randSound];
                        audio.clip = sound;
                        audio.Play();
                    }
                    else
                    {
                        int randSound = Random.Range(0, m_audioStoneShatter.Length);
                        AudioClip sound = m_audioStoneShatter[randSound];
                        audio.clip = sound;
                        audio.Play();
                    }
                }
            }
		}
	}

	/// <summary>
	/// Derives the kind flags from m_type: Archer, Fighter, Healer, Mage and PlayerSpecial are
	/// attack tiles, the four Base kinds are base tiles and the four XP kinds are XP tiles. Each of
	/// those branches sets only its own flag and leaves the other two as they were; only the last
	/// branch clears all three.
	/// </summary>
	private void SetTokenTypes()
	{
		if (m_type == TokenType.Archer || m_type == TokenType.Fighter ||
			m_type == TokenType.Healer || m_type == TokenType.Mage || m_type == TokenType.PlayerSpecial)
		{
			m_isAttackToken = true;
		}
		else if (m_type == TokenType.ArcherBase || m_type == TokenType.FighterBase ||
			     m_type == TokenType.HealerBase || m_type == TokenType.MageBase)
		{
			m_isBaseToken = true;
		}
		else if (m_type == TokenType.ArcherXP || m_type == TokenType.FighterXP ||
				 m_type == TokenType.HealerXP || m_type == TokenType.MageXP)
		{
			m_isXPToken = true;
		}
		else
		{
			m_isBaseToken = false;
			m_isAttackToken = false;
			m_isXPToken = false;
		}
	}
	

	/// <summary>
	/// Selecting queues the TokenSelect clip on layer 5, to start once the clips already playing
	/// have finished; deselecting only restores the scale and does not stop the clip.
	/// </summary>
	public void ChangeSelectState(SelectState newState)
	{
		m_selectState = newState;
		if(newState == SelectState.Selected)
		{
			animation["TokenSelect"].layer = 5;
			animation.PlayQueued("TokenSelect", QueueMode.CompleteOthers);
		}
		else if(newState == SelectState.Unselected)
		{
			transform.localScale = m_startScale;
		}
	}

	/// <summary>
	/// Shifts every UV along x by the gap between old and new state, 1/16 per step. Example: Normal
	/// to Shattered adds 2/16 = 0.125 to each u, and Shattered back to Normal subtracts 0.125 and
	/// restarts the striker particle for player attack tiles. Setting the same state again shifts
	/// by 0, and Blank tiles only record the state.
	/// </summary>
	public void ChangeTokenState(TokenState newState)
	{
		TokenState oldState = m_tokenState;
		m_tokenState = newState;
		
		if (m_tokenState == TokenState.Cracked)
		{
			if (m_type != TokenType.Blank)
			{
				// Only x is changed, so the y offset GetHit adds for lost armor is kept.
				Mesh tokenMesh = m_renderer.mesh;

				Vector2[] uv = tokenMesh.uv;
				float translate = 0;

				if (oldState == TokenState.Normal)
				{
					translate = 1f / 16f;
				}
				else if (oldState == TokenState.Shattered)
				{
					translate = -1f / 16f;
				}
						
				for (int i = 0; i < uv.Length; i++)
				{
					uv[i].x += translate;
				}

				tokenMesh.uv = uv;
			}
		}
		else if (m_tokenState == TokenState.Shattered)
		{
			if (m_type != TokenType.Blank)
			{
				// Shattered tiles show no striker particle.
				SetStrikerFX(false);
				Mesh tokenMesh = m_renderer.mesh;

				Vector2[] uv = tokenMesh.uv;
				float translate = 0;

				if (oldState == TokenState.Normal)
				{
					translate = 2f / 16f;
				}
				else if (oldState == TokenState.Cracked)
				{
					translate = 1f / 16f;
				}
			
				for (int i = 0; i < uv.Length; i++)
				{
					uv[i].x += translate;
				}

				tokenMesh.uv = uv;
			}
		}
		else if (m_tokenState == TokenState.Normal)
		{
			if (m_type != TokenType.Blank)
			{
				Mesh tokenMesh = m_renderer.mesh;

				Vector2[] uv = tokenMesh.uv;
				float translate = 0;

				if (oldState == TokenState.Cracked)
				{
					translate = -1f / 16f;
				}
				else if (oldState == TokenState.Shattered)
				{
					translate = -2f / 16f;
					if (m_isAttackToken && m_type != TokenType.Enemy)
					{
						SetStrikerFX(true);
			        }
				}

				for (int i = 0; i < uv.Length; i++)
				{
					uv[i].x += translate;
				}

				tokenMesh.uv = uv;
			}
		}
	}

	/// <summary>
	/// Slides the tile left by speed world units and returns the new x for the caller to test.
	/// </summary>
	public float Scroll(float speed)
	{
		Vector3 position = transform.position;
		position.x -= speed;
		
		transform.position = position;

		return position.x;
	}

	/// <summary>
	/// Turns the tile into a Blank cell in place; with m_type Blank, SetTokenTypes clears all three
	/// kind flags. Unlike Deactivate it leaves m_doBreak alone, so a break sound armed by
	/// PlayDestroyFX still plays.
	/// </summary>
	public void SetBlank()
	{
        if (m_isFrozen)
        {
            Freeze(false);
        }
		
		RemoveHighlight();

		m_canMove = true;
		m_char = null;
		m_type = TokenType.Blank;
		m_renderer.mesh = null;
		m_tokenStatType = GameStats.TokenStats.NotTracked;

		// m_type is already Blank here, so only the state is reset and the UVs are not touched.
		ChangeTokenState(TokenState.Normal);

		SetTokenTypes();

		SetStrikerFX(false);
	}

	/// <summary>
	/// Moves the tile to another cell; kind, character and look stay the same.
	/// </summary>
	public void SwapToken(Vector3 newPos, int newRow, int newCol)
	{
		transform.position = newPos;
		m_row = newRow;
		m_column = newCol;
	}

	/// <summary>
	/// Takes one hit point. Example with m_maxHP 3: the first two hits spawn the armor particle and
	/// move the UVs down 1/16 each, to y offsets of -0.0625 and -0.125; the third hit reaches 0 and
	/// destroys the tile.
	/// </summary>
	public void GetHit()
	{
		m_currentHP--;

		if (m_currentHP == 0)
		{
			PlayDestroyFX();
		}
		else
		{
			Object.Instantiate(TokenManager.m_tokenManager.m_tokenArmorHitParticle, transform.position, TokenManager.m_tokenManager.m_tokenArmorHitParticle.transform.rotation);

			Mesh tokenMesh = m_renderer.mesh;

			Vector2[] uv = tokenMesh.uv;
			float translate = -1f / 16f;
			
			for (int i = 0; i < uv.Length; i++)
			{
				uv[i].y += translate;
			}

			tokenMesh.uv = uv;
		}
	}
	
	/// <summary>
	/// Spawns the destruction particle and blanks the tile. XP tiles get a starburst and no break
	/// sound, enemy tiles the skull particle, and the rest the plain one; base tiles break with a
	/// stone sound and the others with glass, after Update's random delay.
	/// </summary>
	public void PlayDestroyFX()
	{
        if (m_isXPToken)
        {
            Object.Instantiate(TokenManager.m_tokenManager.m_tokenStarburstParticle, transform.position, TokenManager.m_tokenManager.m_tokenStarburstParticle.transform.rotation);
        }
        else
        {
            if (m_type == TokenType.Enemy)
            {
                Object.Instantiate(TokenManager.m_tokenManager.m_tokenSkullDestroyParticle, transform.position, TokenManager.m_tokenManager.m_tokenSkullDestroyParticle.transform.rotation);
            }
            else
            {
                Object.Instantiate(TokenManager.m_tokenManager.m_tokenDestroyParticle, transform.position, TokenManager.m_tokenManager.m_tokenDestroyParticle.transform.rotation);    
            }

            m_doBreak = true;
            if (m_isBaseToken)
            {
                m_doGlassShatter = false;
            }
            else
            {
                m_doGlassShatter = true;
            }
        }

		// Runs last because the particle choice above reads m_isXPToken and m_type, which SetBlank
		// clears.
		SetBlank();		
	}

	/// <summary>
	/// True enables the token's collider and false disables it.
	/// </summary>
	public void TouchState(bool enable)
	{
		SphereCollider col = (SphereCollider)transform.GetComponent("SphereCollider");
		
		if(enable == false)
		{
			col.enabled = false;
		}
		else
		{
			col.enabled = true;
		}
	}

	/// <summary>
	/// Spawns the creation particle at the tile without changing its state.
	/// </summary>
	public void PlayLevelUpFX()
	{
        Object.Instantiate(TokenManager.m_tokenManager.m_tokenCreateParticle, transform.position, TokenManager.m_tokenManager.m_tokenCreateParticle.transform.rotation);
	}

    /// <summary>
    /// Swaps between the tile's mesh and the puzzle manager's frozen mesh. The tile's own mesh is
    /// held in m_oldMesh while frozen, so ReType, SetBlank and Deactivate thaw before replacing the
    /// mesh. Freezing removes the striker particle, and thawing restores it for player attack
    /// tiles.
    /// </summary>
    public void Freeze(bool isFrozen)
    {
        if (isFrozen == true)
        {
            m_isFrozen = true;
            m_oldMesh = m_renderer.mesh;
            m_renderer.mesh = PuzzleManager.m_puzzleManager.m_frozenMesh;
			SetStrikerFX(false);
        }
        else
        {
            m_isFrozen = false;
            m_renderer.mesh = m_oldMesh;
            m_oldMesh = null;
			if (m_isAttackToken && m_type != TokenType.Enemy)
			{
				SetStrikerFX(true);
	        }
        }
    }

    /// <summary>
    /// Groups each class's attack, base and XP kinds; skull kinds are not included.
    /// </summary>
    public static bool IsArcherType(TokenType tokenType)
	{
		return tokenType == TokenType.Archer || tokenType == TokenType.ArcherBase || tokenType == TokenType.ArcherXP;
	}
	
	public static bool IsFighterType(TokenType tokenType)
	{
        return tokenType == TokenType.Fighter || tokenType == TokenType.FighterBase || tokenType == TokenType.FighterXP;
	}
	
	public static bool IsHealerType(TokenType tokenType)
	{
        return tokenType == TokenType.Healer || tokenType == TokenType.HealerBase || tokenType == TokenType.HealerXP;
	}
	
	public static bool IsMageType(TokenType tokenType)
	{
        return tokenType == TokenType.Mage || tokenType == TokenType.MageBase || tokenType == TokenType.MageXP;
	}

    /// <summary>
    /// Adds a highlight under the mesh child, recolored when highlightMat is given, and marks the
    /// tile as part of a combo. While it is marked, further calls do nothing, so a tile carries at
    /// most one highlight until RemoveHighlight.
    /// </summary>
    public void SetHighlight(GameObject highlight, Material highlightMat)
    {
		if (!m_partOfCombo)
		{
	        GameObject highlightInstance;
	        highlightInstance = (GameObject)Object.Instantiate(highlight, m_renderer.transform.position, highlight.transform.rotation);
	        highlightInstance.transform.parent = m_renderer.transform;

	        m_highlight = highlightInstance;

	        if (highlightMat != null)
	        {
	            highlightInstance.renderer.material = highlightMat;
	        }
	        
	        m_partOfCombo = true;
		}
    }
	
	public void RemoveHighlight()
	{
        if (m_partOfCombo)
        {
            m_partOfCombo = false;

			Object.Destroy(m_highlight);
        }
	}

	/// <summary>
	/// Replaces the striker particle: the current one is destroyed first, and a new one is spawned
	/// only when setOn is true and the tile is not Shattered. The prefab is picked from the
	/// manager's list: 0 by default, 1 for Mage, 2 for Healer, 3 for Archer, and 4 for
	/// PlayerSpecial outside the tutorial. The prefab's own position is added as an offset from the
	/// mesh child.
	/// </summary>
	public void SetStrikerFX(bool setOn)
	{
		if (m_particle != null)
		{
			Object.Destroy(m_particle);
			m_particle = null;
		}

		if (setOn && m_tokenState != TokenState.Shattered)
		{
			// The cast needs m_char to be a Character whenever setOn is true.
			Character playerChar = (Character)myChar;
			if (!m_tutorialActive)
			{
				GameObject strikerParticle = PuzzleManager.m_puzzleManager.m_strikerParticles[0];
				
				if (m_type == TokenType.PlayerSpecial)
				{
					strikerParticle = PuzzleManager.m_puzzleManager.m_strikerParticles[4];
				}
				else if (playerChar.myClass == Character.Class.Mage)
				{
					strikerParticle = PuzzleManager.m_puzzleManager.m_strikerParticles[1];
				}
				else if (playerChar.myClass == Character.Class.Healer)
				{
					strikerParticle = PuzzleManager.m_puzzleManager.m_strikerParticles[2];
				}
				else if (playerChar.myClass == Character.Class.Archer)
				{
					strikerParticle = PuzzleManager.m_puzzleManager.m_strikerParticles[3];
				}

				GameObject particleInstance;

				particleInstance = (GameObject)Object.Instantiate(strikerParticle,
					m_renderer.transform.position + strikerParticle.transform.position, strikerParticle.transform.rotation);

				particleInstance.transform.parent = m_renderer.transform;

				m_particle = particleInstance;
			}
			else
			{
				GameObject strikerParticle = TutorialPuzzleManager.m_puzzleManager.m_strikerParticles[0];
				
				if (playerChar.myClass == Character.Class.Mage)
				{
					strikerParticle = TutorialPuzzleManager.m_puzzleManager.m_strikerParticles[1];
				}
				else if (playerChar.myClass == Character.Class.Healer)
				{
					strikerParticle = TutorialPuzzleManager.m_puzzleManager.m_strikerParticles[2];
				}
				else if (playerChar.myClass == Character.Class.Archer)
				{
					strikerParticle =TutorialPuzzleManager.m_puzzleManager.m_strikerParticles[3];
				}

				GameObject particleInstance;
				
				particleInstance = (GameObject)Object.Instantiate(strikerParticle,
					m_renderer.transform.position + strikerParticle.transform.position, strikerParticle.transform.rotation);
				
				particleInstance.transform.parent = m_renderer.transform;
				
				m_particle = particleInstance;
			}
			
		}
	}

	#region Cursor

	/// <summary>
	/// On standalone builds, shows the attack cursor over player attack tiles and the open hand
	/// over other movable, non-blank tiles; nothing changes while the hand is closed.
	/// </summary>
	private void OnMouseEnter()
	{
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			if (UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Attack &&
				m_isAttackToken && m_type != TokenType.Enemy && UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Hand_Close)
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Attack;
				// Hotspots are pixel offsets from the cursor image's top left: 10 down for the
				// attack icon, 16 for the hands.
				Cursor.SetCursor(UIManager.m_UIManager.m_attack, new Vector2(0.0f, 10f), GetPlatformCursorMode());
			}
			else if (UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Hand_Open &&
					 m_type != TokenType.Blank && m_canMove && UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Hand_Close)
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Open;
				Cursor.SetCursor(UIManager.m_UIManager.m_handOpen, new Vector2(0.0f, 16f), GetPlatformCursorMode());
			}
		}
	}
	
	/// <summary>
	/// Checked every frame over the tile: a press closes the hand, and a release picks attack, open
	/// hand or pointer from the tile's kind. An attack cursor over a tile that is not an attack
	/// tile falls back to the pointer.
	/// </summary>
	private void OnMouseOver()
	{
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			if (UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Attack && 
				m_isAttackToken && m_type != TokenType.Enemy && 
				UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Hand_Close && !Input.GetMouseButton(0))
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Attack;
				Cursor.SetCursor(UIManager.m_UIManager.m_attack, new Vector2(0.0f, 10f), GetPlatformCursorMode());
			}					
			else if (Input.GetMouseButtonDown(0) && UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Hand_Close)
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Close;
				Cursor.SetCursor(UIManager.m_UIManager.m_handClose, new Vector2(0.0f, 16f), GetPlatformCursorMode());
			}
			else if (!Input.GetMouseButton(0) && UIManager.m_UIManager.m_cursorState == UIManager.CursorState.Hand_Close)
			{
				if (m_isAttackToken && m_type != TokenType.Enemy)
				{
					UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Attack;
					Cursor.SetCursor(UIManager.m_UIManager.m_attack, new Vector2(0.0f, 10f), GetPlatformCursorMode());
				}
				else if (m_type != TokenType.Blank && m_canMove)
				{
					UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Open;
					Cursor.SetCursor(UIManager.m_UIManager.m_handOpen, new Vector2(0.0f, 16f), GetPlatformCursorMode());
				}
				else
				{
					UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Point;
					Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0.0f, 16f), GetPlatformCursorMode());
				}
			}
			else if (!Input.GetMouseButton(0) && UIManager.m_UIManager.m_cursorState == UIManager.CursorState.Attack && !m_isAttackToken)
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Point;
				Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0.0f, 16f), GetPlatformCursorMode());
			}
		}
	}
	
	/// <summary>
	/// Leaving the tile sets the pointer. A None cursor, a closed hand, and a non-attack cursor
	/// while the button is held are kept as they are.
	/// </summary>
	private void OnMouseExit()
	{
		if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			if (UIManager.m_UIManager.m_cursorState != UIManager.CursorState.None &&
				UIManager.m_UIManager.m_cursorState != UIManager.CursorState.Hand_Close && !Input.GetMouseButton(0))
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Point;
				Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0.0f, 16f), GetPlatformCursorMode());
			}
			else if (UIManager.m_UIManager.m_cursorState == UIManager.CursorState.Attack)
			{
				UIManager.m_UIManager.m_cursorState = UIManager.CursorState.Hand_Point;
				Cursor.SetCursor(UIManager.m_UIManager.m_handPoint, new Vector2(0.0f, 16f), GetPlatformCursorMode());
			}
		}
	}

	/// <summary>
	/// Linux players use a software cursor; other platforms use CursorMode.Auto.
	/// </summary>
	private CursorMode GetPlatformCursorMode()
	{
		if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			return CursorMode.ForceSoftware;
		}
		else
		{
			return CursorMode.Auto;
		}
	}

	#endregion

	#region Fields
	
	/// <summary>
	/// The tile's own mesh while it is frozen; null otherwise.
	/// </summary>
	private Mesh m_oldMesh;

	#endregion
}
