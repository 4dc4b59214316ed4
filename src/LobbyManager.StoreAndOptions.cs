/*
 * Draws the lobby's IMGUI side panels for stage upgrades, the goods shop and the options tab, and
 * turns button presses into network calls, currency spending and popups. Sizes are fractions of
 * Screen.width and Screen.height, so the layout scales with resolution. The methods read shared
 * selection fields (selectedTab, SelectedRow, SelectedDurationIndex, CurrentSlot) and balances
 * from UserData, and each saves and restores GUI.color around its drawing. DrawGoodsPanel lists
 * products and ends by calling DrawInfoPanel for the selected one. DrawOptionPanel calls
 * DrawAccountMenu for its first three rows and lays its play settings below them. Actions that
 * need confirmation only fill popup fields (popupState, inputText, popupImage) for the popup code
 * to act on.
 */
using UnityEngine;

public partial class LobbyManager : MonoBehaviour {

	//-----------------------------------------------------------------------------------
	private void DrawUpgradePanel( GameData.StageInfo _stageInfo, UserData.ItemEffect _itemEffect, bool _bResult = false ) {		
		// Draws the stat panel for one stage item. _stageInfo is read straight away and must not
		// be null, while a null _itemEffect just hides the bonus and training extras. With
		// _bResult true the bottom shows an unlock button; otherwise it shows a training or
		// finish-training button, depending on _itemEffect.state.
		Color	old_col				= GUI.color;

		// On a 1080-pixel-high screen the base unit is 108, so the panel starts 270 pixels down
		// and is about 518 pixels tall.
		float	iBasicRate			= Screen.height * 0.1f;
		Rect	gui_work_area		= new Rect( Screen.width * 0.73f, iBasicRate * 2.5f, Screen.width * 0.2f, iBasicRate * 4.8f );		
		Rect	title_area			= new Rect();
		Rect	close_area			= new Rect();
		Rect	data_area			= new Rect();

		//Window
		title_area.x		= gui_work_area.x;
		// The title strip sits just above the work area and is one tenth of its height, so it does
		// not cover the panel body.
		title_area.y		= gui_work_area.y - gui_work_area.height * 0.1f;
		title_area.width	= gui_work_area.width;
		title_area.height	= gui_work_area.height * 0.1f;

		DrawTintedBox( title_area, Color.black );
		GUI.Label( title_area, " State", GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );
		
		close_area.x			= gui_work_area.xMax - gui_work_area.width * 0.15f;
		close_area.y			= gui_work_area.y;
		close_area.width		= gui_work_area.width * 0.15f;
		close_area.height		= gui_work_area.height * 0.08f;

		GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.9f );

		GUI.color = new Color( 0.0f, 0.0f, 0.0f, 0.3f );
		// Dark translucent backdrop for the panel body; the current GUI.color tints the texture.
		GUI.DrawTexture( new Rect( gui_work_area.x, gui_work_area.y, gui_work_area.width, gui_work_area.height * 1.0f ), m_imgList[ 1 ] );

		GUI.color = new Color( 0.0f, 0.0f, 0.0f, 0.7f );

		string strText;

		strText = _stageInfo.Name;
		data_area.x			= gui_work_area.x;
		data_area.y			= gui_work_area.y + gui_work_area.height * 0.07f;
		data_area.width		= gui_work_area.width;
		data_area.height	= gui_work_area.height * 0.08f;

		GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.9f );

		// The camera's target texture is drawn before the name label, so the name shows on top
		// of it; without a render camera only the name shows.
		if( m_RenderCamera != null ) {			
			GUI.DrawTexture( new Rect( gui_work_area.x, gui_work_area.y + gui_work_area.height * 0.02f, gui_work_area.width, gui_work_area.height * 0.8f ), m_RenderCamera.targetTexture );			
		}
		GUI.Label( data_area, strText, GameHolder.inst.GetSkin().GetStyle( "Text16" ) );
	
		// table_area is one row's template. Row i is placed (i + 2) row heights, each stretched by
		// 10%, below it, so the two rows land 2.2 and 3.3 row heights down.
		Rect	table_area = new Rect( gui_work_area.x + gui_work_area.width * 0.18f, gui_work_area.y + gui_work_area.height * 0.47f, gui_work_area.width * 0.8f, gui_work_area.height * 0.08f );
		
		// Two stat rows: row 0 is labelled DAMAGE and fed from Stars, and row 1 is CRITICAL and
		// fed from Reward.
		for( int i = 0; i < 2; ++i ) {
			int 	iCurStat 	= 0;
			string	strCurText 	= "DAMAGE";
			
			switch( i ) {
				case 0:					iCurStat = _stageInfo.Stars;		break;
				case 1:		strCurText = "CRITICAL";	iCurStat = _stageInfo.Reward;		break;			
			}

			// Stats count as percentages of a full gauge: a stat of 40 gives rate 0.4, a white bar
			// 40% of the gauge width.
			float	rate = iCurStat / 100.0f;

			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.8f );
			Rect area_1 = new Rect( table_area.x, table_area.y + ( i + 2 ) * table_area.height * 1.1f, table_area.width, table_area.height );
			GUI.Label( area_1, strCurText, GameHolder.inst.GetSkin().GetStyle( "Text8" ) );

			int		iNextStat	= 2;
			int		iPlusStat	= 0;
			float	plus_rate 	= 0.0f;

			if( _itemEffect != null ) {
				// Each Source level adds two points to both rows' shown value. Source 3 gives +6,
				// so a stat of 40 shows 46.
				iPlusStat = _itemEffect.Source * iNextStat;
			}

			Rect area_4 = new Rect( area_1.x + area_1.width * 0.72f, area_1.y, area_1.width, area_1.height );
			GUI.Label( area_4, ( iCurStat + iPlusStat ).ToString(), GameHolder.inst.GetSkin().GetStyle( "Text8" ) );

			// Only row 0 turns the bonus into an orange bar segment; row 1 shows the bonus only in
			// its number.
			if( iPlusStat > 0 && i == 0 ) {
				plus_rate = iPlusStat / 100.0f;
			}
			// The gauge backdrop keeps the caller's original alpha.
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, old_col.a );
			Rect gage_back = new Rect( area_1.x, area_1.y + area_1.height * 0.82f, area_1.width * 0.82f, area_1.height * 0.2f );
			DrawTintedBox( gage_back, new Color( 0.0f, 0.0f, 0.0f, 0.5f ) );

			// Preview of the next level, drawn only for row 0 while Source is below 9. It is a
			// pulsing yellow bar reaching two points past the current total, plus a (+2) label.
			// PingPong over Time.time * 2 sweeps alpha from 0 to 1 and back once per second.
			if( _itemEffect != null && i == 0 && _itemEffect.Source < 9 ) {
				float	next_plus_rate = iNextStat / 100.0f;
				Rect next_gage = new Rect( gage_back.x, gage_back.y, gage_back.width * ( rate + plus_rate + next_plus_rate ), gage_back.height );
				float alpha = Mathf.PingPong( Time.time * 2.0f, 1.0f );
				DrawTintedBox( next_gage, new Color( 1.0f, 0.8f, 0.0f, alpha ) );				
				GUI.color = new Color( 1.0f, 0.5f, 0.0f, alpha );
				GUI.Label( new Rect( area_4.x + area_4.width * 0.1f, area_4.y, area_4.width, area_4.height ), "(+" + iNextStat + ")", GameHolder.inst.GetSkin().GetStyle( "Text8" ) );				
			}

			// Bars layer by draw order: the preview first, then the orange bonus, then the white
			// base. Each later, shorter bar covers the start of the earlier one.
			if( plus_rate > 0.0f ) {
				Rect gage_back_plus = new Rect( gage_back.x, gage_back.y, gage_back.width * ( rate + plus_rate ), gage_back.height );
				DrawTintedBox( gage_back_plus, new Color( 1.0f, 0.5f, 0.0f, 0.8f ) );
			}

			// The group clips its contents to rate times the gauge width, so the full-width white
			// box drawn at local (0,0) shows only that fraction. A rate above 1 just shows the
			// full bar.
			GUI.BeginGroup( new Rect( gage_back.x, gage_back.y, gage_back.width * rate, gage_back.height ) );
			DrawTintedBox( new Rect( 0.0f, 0.0f, gage_back.width, gage_back.height ), new Color( 1.0f, 1.0f, 1.0f, 0.8f ) );
			GUI.EndGroup();
		}

		// The action button sits below the panel body, 115% down, and the level or status label
		// sits at 85%.
		Rect	btn_ok_area		= new Rect( gui_work_area.x, gui_work_area.y + gui_work_area.height * 1.15f, gui_work_area.width, gui_work_area.height * 0.13f );
		Rect	label_area		= new Rect( gui_work_area.x, gui_work_area.y + gui_work_area.height * 0.85f, gui_work_area.width / 3.0f, gui_work_area.height * 0.13f );

		if( _bResult == true ) {
			// Unlocking costs ten gems per required level, so level 3 costs 30. Currency index 1
			// means gems here, matching the GEM balance check.
			int 	iCost	= _stageInfo.level * 10;
			bool 	bEnable	= true;
			
			if( UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GEM ) < iCost ) {
				bEnable = false;
			}

			// Items after the first unlock in order: for Id 4, the slot must already hold an item
			// effect for Id 3, or the button is disabled.
			if( _stageInfo.Id >= 1 ) {
				UserData.ItemEffect gdEverData = UserData.Instance.GetItemEffect( CurrentSlot, _stageInfo.Id - 1 );
				if( gdEverData == null ) {
					bEnable = false;
				}
			}

			GUI.color = Color.red;
			GUI.Label( new Rect( label_area.x, label_area.y, btn_ok_area.width, label_area.height ), "Required Level: " + _stageInfo.level.ToString(), GameHolder.inst.GetSkin().GetStyle( "Text8Middle" ) );

			if( DrawUnlockRow( btn_ok_area, iCost.ToString(), 1, Color.white, bEnable ) == true ) {
				// Unlock sends state and duration 0 for this slot and Id. It then spends the gems
				// locally and reloads the lobby so the panel redraws from the new data.
				StartCoroutine( NetworkCoroutines.inst.UpdateItemState( CurrentSlot, _stageInfo.Id, 0, 0 ) );
				SpendCurrency( 1, iCost );
				ReloadLobby();
			}

			GUI.color = old_col;
		}
		else {
			int		iTotalCost		= 0;
			int		iCurCurrencyIdx	= 0;
			bool	bEnable			= true;

			// A positive state means training is running; otherwise the item can start training.
			if( _stageInfo != null && _itemEffect != null ) {
				if( _itemEffect.state > 0 ) {
	
				// 연습중
					Rect remainTimeArea = new Rect( gui_work_area.x, label_area.y, gui_work_area.width, gui_work_area.height * 0.13f );					
					System.TimeSpan ts = System.TimeSpan.FromSeconds( _itemEffect.Duration );
					// Duration is in seconds and is shown as the remaining time through
					// FormatDuration.
					strText = FormatDuration( _itemEffect.Duration );
					GUI.Label( remainTimeArea, strText, GameHolder.inst.GetSkin().GetStyle( "Text16" ) );				
					
					int		iCompleteCost	= 0;
					// Finishing early costs the same as unlocking, ten gems per required level,
					// checked against the gem balance.
					int		iLevelCost		= _stageInfo.level * 10;

					iCompleteCost = iLevelCost;
					
					if( UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GEM ) < iCompleteCost ) {
						bEnable = false;
					}

					if( DrawFinishButton( btn_ok_area, iCompleteCost.ToString(), 1, Color.white, bEnable ) == true ) {
						SpendCurrency( 1, iCompleteCost );
						// The shown effect goes to CompleteTraining after the gems are spent, and
						// ReloadLobby then rebuilds the panel data.
						CompleteTraining( _itemEffect );
						ReloadLobby();
					}
				}
				else {
	
				// 연습 하기
					int		iCurLevel	= _itemEffect.Source + 1;
					int		iNextLevel	= iCurLevel + 1;
					string	strLevel	= "Level: " + iNextLevel.ToString();

					if( iNextLevel >= 10 ) {
						strLevel = "Max Level";
					}

					if( iCurLevel >= 10 ) {
						GUI.Label( new Rect( label_area.x, label_area.y, btn_ok_area.width, label_area.height ), "Max Level", GameHolder.inst.GetSkin().GetStyle( "Text8Middle" ) );
					}
					else {
						GUI.Label( new Rect( label_area.x, label_area.y, btn_ok_area.width * 0.5f, label_area.height ), "Level: " + iCurLevel.ToString(), GameHolder.inst.GetSkin().GetStyle( "Text8Middle" ) );
						// Icon 27 sits between the current level and the pulsing next-level text.
						GUI.DrawTexture( new Rect( label_area.x + btn_ok_area.width * 0.4f, label_area.y, btn_ok_area.width * 0.2f, label_area.height ), m_imgList[ 27 ] );
						GUI.color = new Color( 1.0f, 0.5f, 0.0f, Mathf.PingPong( Time.time * 2.0f, 1.0f ) );
						GUI.Label( new Rect( label_area.x + btn_ok_area.width * 0.5f, label_area.y, btn_ok_area.width * 0.5f, label_area.height ), strLevel, GameHolder.inst.GetSkin().GetStyle( "Text8Middle" ) );
						GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.8f );
					}

					if( iCurLevel < 10 ) {
						// IsCleared picks the currency. A value of 0 means gold, priced at
						// Threshold; any other value means gems, priced at Score.
						iCurCurrencyIdx	= _stageInfo.IsCleared;
						iTotalCost		= iCurCurrencyIdx == 0 ? _stageInfo.Threshold : _stageInfo.Score;

						// A duration choice above 0 scales the cost by index times 4: index 2 with
						// a base of 50 costs 2 * 50 * 4 = 400. Index 0 keeps the base price.
						if( SelectedDurationIndex > 0 ) {
							iTotalCost = SelectedDurationIndex * iTotalCost * 4;
						}

						if( iCurCurrencyIdx == 0 ) {
							if( UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GOLD ) < iTotalCost ) {
								bEnable = false;
							}
						}
						else {
							if( UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GEM ) < iTotalCost ) {
								bEnable = false;
							}
						}

						if( DrawTrainingButton( btn_ok_area, iTotalCost.ToString(), iCurCurrencyIdx, Color.white, bEnable ) == true ) {
							// The request carries a fixed duration of 24 * 60 * 60 = 86400 seconds
							// and the current Source; the chosen currency is then spent locally.
							StartCoroutine( NetworkCoroutines.inst.UpdateItemState( CurrentSlot, _stageInfo.Id, 24 * 60 * 60, _itemEffect.Source ) );
							SpendCurrency( iCurCurrencyIdx, iTotalCost );
							ReloadLobby();
						}
					}
				}
			}
		}		

		GUI.color = old_col;
	}

	/// <summary>
	/// Draws the shop: a Goods title, two currency tabs (Gold, Gem) down the left, the selected
	/// tab's product rows to their right, and finally the info panel for the selected row.
	/// </summary>
	private void DrawGoodsPanel() {

		float	basic_rate			= Screen.height * 0.1f;
		Rect	gui_work_area		= new Rect( Screen.width * 0.05f, basic_rate * 2.3f, Screen.width * 0.15f, basic_rate * 1.1f );

		// During battle the panel moves right, to 7% of the screen width.
		if( GameHolder.inst.IsBattle() == true ) {
			gui_work_area.x			= Screen.width * 0.07f;
		}

		// Window Area
		Rect tv_area = new Rect( gui_work_area.x, gui_work_area.y, gui_work_area.width, gui_work_area.height * 0.6f );	
		DrawTintedBox( tv_area, Color.black );
		GUI.Label( tv_area, " Goods", GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );

		Color	old_col = GUI.color;
		GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.8f );

		for( int i = 0; i < 2; ++i ) {

			int idx	= i;
			if( i == 1 ) {
				if( CurrentSlot == 1 ) {
					idx	= 2;
				}
			}
			else if( i == 2 ) {
				idx	= 3;
			}

			int		item_id		= idx * 10;
			string	strName		= "Gold";

			switch( i ) {
				case 1:		strName = "Gem";		break;
			}

			// Tabs stack below the title strip, which is 0.6 work-area heights, and sit 1.05
			// work-area heights apart.
			Rect select_area = new Rect( gui_work_area.x, gui_work_area.y + i * 1.05f * gui_work_area.height, gui_work_area.width, gui_work_area.height );
			select_area.y += gui_work_area.height * 0.6f;

			if( i == selectedTab ) {
				DrawTintedBox( select_area, new Color( 1.0f, 0.5f, 0.0f, 0.8f ) );
			}
			else {
				DrawTintedBox( select_area, new Color( 0.0f, 0.0f, 0.0f, 0.3f ) );
			}

			if( i == selectedTab ) {
				GUI.color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			}

			GUI.color = i == selectedTab ? new Color( 1.0f, 1.0f, 1.0f, 1.0f ) : new Color( 1.0f, 1.0f, 1.0f, 0.8f );
			GUI.Label( select_area, strName, GameHolder.inst.GetSkin().GetStyle( "Text16" ) );

			// An empty-text button over the same rect makes the whole tab clickable. Switching
			// tabs resets SelectedRow to 0, so the info panel starts at the new list's first
			// product.
			if( GUI.Button( select_area, string.Empty, GameHolder.inst.GetSkin().GetStyle( "Text16" ) ) ) {
				selectedTab	= i;
				SelectedRow = 0;
			}
		}

		// Count and lookup both follow selectedTab: 0 reads the gold list, and any other value
		// reads the gem list.
		int	iGoodCount	= selectedTab == 0 ? GameData.Instance.GetGoldProductCount() : GameData.Instance.GetGemProductCount();
		for( int i = 0; i < iGoodCount; ++i ) {

			GameData.ShopProduct good_data = selectedTab == 0 ? GameData.Instance.GetGoldProduct( i ) : GameData.Instance.GetGemProduct( i );
			// A null product is skipped but keeps its slot, since rows are placed by i.
			if( good_data == null ) {
				continue;
			}

			int itemId	= selectedTab;

			// Rows step 0.715 work-area heights (1.1 * 0.65) and are 0.7 high, leaving a small
			// gap. They start level with the work area's top, to the right of the tabs.
			Rect button_area = new Rect( gui_work_area.x + gui_work_area.width * 1.0f, gui_work_area.y + i * 1.1f * gui_work_area.height * 0.65f, gui_work_area.width * 1.8f, gui_work_area.height * 0.7f );

			GUI.color = new Color( 0.0f, 0.0f, 0.0f, 0.3f );

			// The selected row gets a warm tint on its backdrop and full-white text; the others
			// stay dim.
			if( i == SelectedRow ) {
				GUI.color = new Color( 0.6f, 0.5f, 0.3f, 0.9f );
			}

			GUI.DrawTexture( button_area, m_imgList[ 1 ] );

			if( i == SelectedRow ) {
				GUI.color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			}
			
			GUI.color = i == SelectedRow ? new Color( 1.0f, 1.0f, 1.0f, 1.0f ) : new Color( 1.0f, 1.0f, 1.0f, 0.6f );

			int iItemIdx	= i + selectedTab * 5;
			GUI.DrawTexture( new Rect( button_area.x + button_area.width * 0.05f, button_area.y, button_area.width * 0.25f, button_area.height ), good_data.Icon );

			string strText	= good_data.Name;
			
			GUI.Label( new Rect( button_area.x + button_area.width * 0.35f, button_area.y, button_area.width, button_area.height ), strText, GameHolder.inst.GetSkin().GetStyle( "Text8" ) );
			
			// Row clicks count only while popupState is NONE. The selected product therefore stays
			// fixed once a purchase popup state is set.
			if( popupState == POPUPSTATE.NONE ) {
				if( GUI.Button( button_area, string.Empty, GameHolder.inst.GetSkin().GetStyle( "Text16" ) ) == true ) {
					SelectedRow = i;
				}
			}
		}

		GUI.color = old_col;

		// Drawn last, so it reads selectedTab and SelectedRow as already changed by clicks in this
		// pass.
		DrawInfoPanel();		
	}

	//-----------------------------------------------------------------------------------
	private void DrawInfoPanel() {
		
		// Shows details and a buy button for the product at SelectedRow in the current tab. When
		// no product comes back for that row, nothing is drawn.
		GameData.ShopProduct good_data = selectedTab == 0 ? GameData.Instance.GetGoldProduct( SelectedRow ) : GameData.Instance.GetGemProduct( SelectedRow );
		if( good_data == null ) {			
			return;
		}

		Color	old_col				= GUI.color;
		float	iBasicRate			= Screen.height * 0.1f;
		// Same frame as the upgrade panel but 0.3 base units lower, with a taller title strip of
		// 12%.
		Rect	gui_work_area		= new Rect( Screen.width * 0.73f, iBasicRate * 2.8f, Screen.width * 0.2f, iBasicRate * 4.8f );
		Rect	title_area			= new Rect();
		Rect	data_area			= new Rect();

		//Window
		title_area.x		= gui_work_area.x;

		title_area.y		= gui_work_area.y - gui_work_area.height * 0.12f;
		title_area.width	= gui_work_area.width;
		title_area.height	= gui_work_area.height * 0.12f;

		DrawTintedBox( title_area, Color.black );
		GUI.Label( title_area, " Info", GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );

		GUI.color = new Color( 0.0f, 0.0f, 0.0f, 0.3f );
		GUI.DrawTexture( new Rect( gui_work_area.x, gui_work_area.y, gui_work_area.width, gui_work_area.height * 0.8f ), m_imgList[ 1 ] );

		string strText = good_data.Name;
		data_area.x			= gui_work_area.x;
		data_area.y			= gui_work_area.y + gui_work_area.height * 0.07f;
		data_area.width		= gui_work_area.width;
		data_area.height	= gui_work_area.height * 0.12f;

		GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.9f );
		GUI.Label( data_area, strText, GameHolder.inst.GetSkin().GetStyle( "Text16" ) );

		GUI.DrawTexture( new Rect( gui_work_area.x + gui_work_area.width * 0.18f, gui_work_area.y + gui_work_area.height * 0.22f, gui_work_area.width * 0.6f, gui_work_area.height * 0.4f ), good_data.Icon );

		Rect	label_Area	= new Rect( gui_work_area.x, gui_work_area.y + gui_work_area.height * 0.65f, gui_work_area.width, gui_work_area.height * 0.08f );
		GUI.Label( label_Area, good_data.Description, GameHolder.inst.GetSkin().GetStyle( "Text8Middle" ) );
	

		// Price is shifted up by one to get a currency index. Price -1 gives 0: gold, costing
		// Amount. Price 0 gives 1: gems, costing the number parsed from the Currency text. Price 1
		// or more gives an index above 1 with no balance check, so the button stays enabled.
		int iCurrencyIdx	= good_data.Price + 1;
		int iTotalCost		= good_data.Amount;
		// The button label is the Currency text for every index.
		string strBuy		= good_data.Currency;
		bool bEnable		= true;

		if( iCurrencyIdx == 0 ) {
			if( UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GOLD ) < iTotalCost ) {
				bEnable = false;
			}
		}
		else if( iCurrencyIdx == 1 ) {
			iTotalCost = int.Parse( good_data.Currency );

			if( UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GEM ) < iTotalCost ) {
				bEnable = false;
			}
		}

		Rect	btn_ok_area		= new Rect( gui_work_area.x, gui_work_area.y + gui_work_area.height * 0.9f, gui_work_area.width, gui_work_area.height * 0.13f );
		
		// The press buys nothing yet. It stores the product in currentTankStats and opens a yes/no
		// popup showing the product's description and icon.
		if( DrawBuyRow( btn_ok_area, strBuy, iCurrencyIdx, Color.white, bEnable ) == true ) {
			currentTankStats		= good_data;
			ShowPopup( POPUPTYPE.YESNO, "Realy Buy Item?" );
			inputText				= good_data.Description;
			popupImage				= good_data.Icon;			
			// Currency indexes above 1 are bought through the store (BUYGEM), the rest with
			// gold or gems (BUYGOLD).
			popupState				= iCurrencyIdx > 1 ? POPUPSTATE.BUYGEM : POPUPSTATE.BUYGOLD;
		}

		GUI.color = old_col;
	}

		//-----------------------------------------------------------------------------------
	private void DrawAccountMenu( Rect profile_area ) {

		// Draws three account rows to the right of profile_area: country flag, nickname and login
		// platform. Clicking a row's label half only selects it; clicking its value half also
		// opens the matching popup and sets popupState.
		Color	old_col			= GUI.color;

		for( int i = 0; i < 3; ++i ) {
			
			// Same row layout as the product list: a step of 0.715 profile heights, rows 0.7 high.
			Rect button_area = new Rect( profile_area.x + profile_area.width * 1.0f, profile_area.y + i * 1.1f * profile_area.height * 0.65f, profile_area.width * 1.8f, profile_area.height * 0.7f );
			
			GUI.color = new Color( 0.0f, 0.0f, 0.0f, 0.3f );

			if( i == SelectedRow ) {
				GUI.color = new Color( 0.6f, 0.5f, 0.3f, 0.9f );
			}
			GUI.DrawTexture( button_area, m_imgList[ 1 ] );

			GUI.color = i == SelectedRow ? new Color( 1.0f, 1.0f, 1.0f, 1.0f ) : new Color( 1.0f, 1.0f, 1.0f, 0.6f );

			string strType = "Country";

			switch( i ) {
				case 1:		strType = "Nickname";		break;							
				case 2:
					// Row 2's label names the login platform: index 1 reads GooglePlay, or
					// GameCenter on iOS, and index 2 reads Guest.
					switch( MatchSession.inst.GetPlatformIndex() ) {
						case 1:						
							strType = "GooglePlay";
							if( GameHolder.inst.GetPlatform() == GameHolder.PLATFORM.IOS ) {
								strType = "GameCenter";
							}
							break;
						case 2:		strType		= "Guest";			break;
					}
					break;
			}
			GUI.Label( new Rect( button_area.x + button_area.width * 0.05f, button_area.y, button_area.width * 0.25f, button_area.height ), strType, GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );

			if( GUI.Button( new Rect( button_area.x, button_area.y, button_area.width * 0.5f, button_area.height ), string.Empty, GameHolder.inst.GetSkin().GetStyle( "Text16" ) ) ) {
				// Row clicks only count while no popup is showing.
				if( popupType == POPUPTYPE.NONE ) {
					SelectedRow = i;
				}
			}

			Rect value_area = new Rect( button_area.x + button_area.width * 0.5f, button_area.y, button_area.width * 0.5f, button_area.height );

			switch( i ) {
				case 0:

					// The flag comes from selectedCountryIndex; when the catalog returns no
					// country, the value half stays empty.
					CountryCatalog.Country country_data = CountryCatalog.inst.GetCountry( selectedCountryIndex );
					if( country_data != null ) {
						GUI.DrawTexture( new Rect( value_area.x, value_area.y + value_area.height * 0.2f, value_area.height * 1.0f, value_area.height * 0.6f ), country_data.Flag );
					}

					break;
				case 1:									
					GUI.Label( value_area, MatchSession.inst.GetNickname(), GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );					
					break;
				default:
					// The logout row shows icon 36, the same image the logout popup uses.
					GUI.DrawTexture( new Rect( value_area.x, value_area.y + value_area.height * 0.1f, value_area.height * 0.8f, value_area.height * 0.8f ), m_imgList[ 36 ] );

					break;
			}

			if( GUI.Button( value_area, string.Empty, GameHolder.inst.GetSkin().GetStyle( "Text16" ) ) ) {
				// Unlike the label half, this press also opens a popup, again only while none is
				// showing.
				if( popupType == POPUPTYPE.NONE ) {
					SelectedRow = i;

					switch( i ) {
						case 0:
							// Country change uses an OK popup and hands selectedCountryIndex to
							// SetCurrentPage.
							ShowPopup( POPUPTYPE.OK, "Do you want to change country?" );
							popupState	= POPUPSTATE.COUNTRY;
							SetCurrentPage( selectedCountryIndex );
							break;
						case 1:
							ShowPopup( POPUPTYPE.YESNO, "Do you want to change nickname?" );
							popupState		= POPUPSTATE.NICKNAME;
							// The nickname popup starts with empty input and no image, and
							// nickname holds the current name from MatchSession.
							inputText		= string.Empty;
							popupImage		= null;
							nickname		= MatchSession.inst.GetNickname();
							break;
						case 2:
							ShowPopup( POPUPTYPE.YESNO, "Do you really want to logout?" );
							popupState		= POPUPSTATE.LOGOUT;						
							// The logout popup's text and image are set here, alongside the popup
							// state.
							inputText		= "Restart App";							
							popupImage		= m_imgList[ 36 ];
							break;
					}
				}
			}
		}

		GUI.color = old_col;
	}

	//-----------------------------------------------------------------------------------
	private void DrawOptionPanel() {

		// Draws the Option tab: the title strip, the three account rows, then one row per play
		// setting below them.
		float	basic_rate			= Screen.height * 0.1f;
		Rect	gui_work_area		= new Rect( Screen.width * 0.05f, basic_rate * 2.3f, Screen.width * 0.15f, basic_rate * 1.1f );

		// On wide screens the panel moves right to 7% of the screen width, as the goods panel does
		// in battle.
		if( GameHolder.inst.IsWideScreen() == true ) {
			gui_work_area.x			= Screen.width * 0.07f;
		}

		Rect tv_area = new Rect( gui_work_area.x, gui_work_area.y, gui_work_area.width, gui_work_area.height * 0.6f );
		DrawTintedBox( tv_area, Color.black );
		GUI.Label( tv_area, " Option", GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );

		DrawAccountMenu( gui_work_area );

		Color	old_col = GUI.color;

		// The play settings follow the three account rows, one row each; ChangeMenu saves them
		// when the tab is left.
		for( int i = 0; i < GameSettings.Instance.GetPlaySettingCount(); ++i ) {
			GameSettings.SettingEntry entry = GameSettings.Instance.GetPlaySettingEntry( i );

			// Setting rows start at row index 3, so they continue below the account rows with the
			// same 0.715-height step.
			Rect button_area = new Rect( gui_work_area.x + gui_work_area.width * 1.0f, gui_work_area.y + ( i + 3 ) * 1.1f * gui_work_area.height * 0.65f, gui_work_area.width * 1.8f, gui_work_area.height * 0.7f );
			GUI.color = new Color( 0.0f, 0.0f, 0.0f, 0.3f );
			GUI.DrawTexture( button_area, m_imgList[ 1 ] );

			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.6f );
			GUI.Label( new Rect( button_area.x + button_area.width * 0.05f, button_area.y, button_area.width * 0.25f, button_area.height ), entry.Label, GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );

			Rect value_area = new Rect( button_area.x + button_area.width * 0.5f, button_area.y, button_area.width * 0.5f, button_area.height );

			if( entry.ControlType == GameSettings.CONTROLTYPE.SLIDER ) {
				// The slider value is a percentage, stepped by 10 between 10 and 100.
				GUI.Label( new Rect( value_area.x + value_area.width * 0.35f, value_area.y, value_area.width * 0.3f, value_area.height ), ( (int)entry.Value ).ToString(), GameHolder.inst.GetSkin().GetStyle( "Text18Italic" ) );
				// The button call runs before the popup check, so the buttons still draw while a
				// popup is open but their clicks are dropped. Clamp keeps the value within 10 to
				// 100: 100 + 10 stays 100, and 15 - 10 becomes 10.
				if( DrawLabeledButton( new Rect( value_area.x, value_area.y, value_area.width * 0.3f, value_area.height ), "-", Color.white ) && popupType == POPUPTYPE.NONE ) {
					GameSettings.Instance.SetPlaySettingValue( i, (int)Mathf.Clamp( entry.Value - 10, 10, 100 ) );
				}
				if( DrawLabeledButton( new Rect( value_area.x + value_area.width * 0.7f, value_area.y, value_area.width * 0.3f, value_area.height ), "+", Color.white ) && popupType == POPUPTYPE.NONE ) {
					GameSettings.Instance.SetPlaySettingValue( i, (int)Mathf.Clamp( entry.Value + 10, 10, 100 ) );
				}
			}
			else if( DrawLabeledButton( value_area, entry.Enabled ? "ON" : "OFF", Color.white ) && popupType == POPUPTYPE.NONE ) {
				GameSettings.Instance.SetPlaySettingEnabled( i, !entry.Enabled );
			}
		}

		GUI.color = old_col;
	}
}
