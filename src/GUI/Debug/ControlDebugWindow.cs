/*
 * Lets a user inspect the controls on the current GUI screen. Text typed in the left panel is
 * parsed as a control selector and run against the screen, and matches fill a list. Picking a
 * match sets ActiveControl and rebuilds the right panel with that control's own style rules,
 * followed by each style definition recorded for it in StyleAttachments. Both panels are found
 * again by selector on the names set in Create and SearchPanel, so those names and the lookups
 * must stay in step.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XEL;
using XEL.GUI;
using XEL.GUI.Layers;
using XEL.Graphics;
using XEL.GUI.Controls;


namespace XEL.GUI.Debug
{
	public class ControlDebugWindow : Window
	{
		/// <summary>
		/// Null until a target is selected; while null, StylesPanel adds nothing and
		/// StyleMatchPanel shows only the header.
		/// </summary>
		public Control ActiveControl;

		public ControlDebugWindow()
		{
			Style.Width = 700;
			Style.Height = 500;

			// Attachments are recorded only while Active, so the screen's controls attach again.
			StyleAttachments.Active = true;
			// With no screen, nothing is flagged to attach again.
			if (GUI.Screen != null)
				GUI.Screen.FlagNeedsAttachmentOnAllBelow();

			Create();
		}

		/// <summary>
		/// Creates controls.
		/// </summary>
		public void Create()
		{
			Title = "Control Debugger";

			Panel searchPnl = new Panel() { Name = "debug-search-panel" };

			searchPnl.Style.Location = Scalar2.Zero;
			searchPnl.Style.Width = Scalar.Pct(0.4f);
			searchPnl.Style.Height = Scalar._100;
			searchPnl.Style.BorderRight = new BorderEdge(2, HSL.Gray75);
			
			Add(searchPnl);

			SearchPanel(searchPnl);

			Panel stylesPnl = new Panel() { Name = "debug-styles-panel" };

			// Placed at the search panel's top right, so the 40% and 60% widths fill the window
			// side by side.
			stylesPnl.Style.Location = searchPnl.Style.Rectangle.TopRight;
			stylesPnl.Style.Width = Scalar.Pct(0.6f);
			stylesPnl.Style.Height = Scalar._100;

			Add(stylesPnl);

			// ActiveControl is still null here, so the styles panel starts empty until a search
			// selects a target.
			StylesPanel(stylesPnl);
		}

		public void SearchPanel(Panel pnl)
		{
			pnl.Style.Padding = 8;

			Label searchLabel = new Label() { Name = "debug-search-label", Text = "Select Search:" };

			searchLabel.Style.Location = Scalar2.Zero;
			searchLabel.Style.Width = 120;
			searchLabel.Style.Height = 30;

			pnl.Add(searchLabel);

			TextBox searchBox = new TextBox() { Name = "debug-search" };

			searchBox.Style.Location = searchLabel.Style.Rectangle.TopRight + new Scalar2(10, 0);
			// Fills the rest of the row: 100% minus the 120 label width minus the 10 gap.
			searchBox.Style.Width = Scalar._100 - searchLabel.Style.Width - 10;
			searchBox.Style.Height = 30;
			searchBox.Events.OnKeyUp += (ctrl) =>
			{
				// The handler runs on every key-up, but a search happens only when Enter was the
				// key released.
				if (Xel.Input.Keyboard.WasReleased(Keys.Enter))
				{
					ConductSearch(ctrl.Style.TextValue);
				}
			};

			pnl.Add(searchBox);

			ListView searchResults = new ListView() { Name = "debug-search-results" };

			// Starts at the label's bottom (30) plus 10, and its height is 100% minus 30 + 10, so
			// the list reaches the panel's bottom edge.
			searchResults.Style.Location = searchLabel.Style.Rectangle.BottomLeft;
			searchResults.Style.Y += 10;
			searchResults.Style.Size = Scalar._100;
			searchResults.Style.Height -= searchBox.Style.Height + 10;

			searchResults.Style.SelectionMode = SelectionMode.Single;
			searchResults.Events.OnSelectItem += (ctrl) =>
			{
				// Reads back the control that SetSearchResults stored on each item under
				// "control".
				SelectTarget(ctrl.Style.GetAs<Control>("control"));
			};

			pnl.Add(searchResults);
		}

		public void StylesPanel(Panel pnl)
		{
			if (ActiveControl != null)
			{
				pnl.Style.OverflowY = OverflowMode.Scroll;

				Label activeLbl = new Label();

				activeLbl.Style.Location = Scalar2.Zero;
				activeLbl.Style.Width = Scalar._100;
				activeLbl.Style.Height = 70;
				activeLbl.Style.TextValue = ActiveControl.GetFullSelector().ToString();
				activeLbl.Style.TextWrap = true;

				pnl.Add(activeLbl);

				Panel activePnl = new Panel() { Group = "debug-matched-styles" };

				activePnl.Style.X = 0;
				activePnl.Style.Y = activeLbl.Style.Rectangle.Bottom;
				activePnl.Style.Width = Scalar._100;

				// last tracks the lowest block so far, so each attached definition stacks below
				// the one before it.
				Control last = pnl.Add(activePnl);

				// The height is set after filling, because StyleMatchPanel returns the height its
				// rows used.
				activePnl.Style.Height = StyleMatchPanel(activePnl, "Control.Style", ActiveControl.Style);

				// A control with no entry, as while attachment tracking is off, lists no definitions.
				List<StyleDefinition> attachments = StyleAttachments.Get(ActiveControl) ?? new List<StyleDefinition>();
				
				for (int i = 0; i < attachments.Count; i++)
				{
					Panel wholePnl = new Panel() { Group = "debug-matched-styles" };

					wholePnl.Style.X = 0;
					wholePnl.Style.Y = last.Style.Rectangle.Bottom;
					wholePnl.Style.Width = Scalar._100;

					last = pnl.Add(wholePnl);

					// Aggregate puts ", " before every selector, and Substring(2) drops the first
					// one: selectors A and B give ", A, B" and then "A, B".
					string selectorString = attachments[i].Selectors.Aggregate(string.Empty, (c, n) => c.ToString() + ", " + n.ToString()).Substring(2);

					wholePnl.Style.Height = StyleMatchPanel(wholePnl, selectorString, attachments[i].Style);
				}
			}
		}

		public void UpdateStyles()
		{
			// Depends on the "debug-styles-panel" name given in Create; the old rows are destroyed
			// and rebuilt for the current ActiveControl.
			Panel pnl = ControlSelector.Parse("$Panel#debug-styles-panel").Get(this) as Panel;

			pnl.DestroyChildren();

			StylesPanel(pnl);			
		}

		/// <summary>
		/// Lays the rules out as a block: a 60-high "selectors {" header, one 30-high row per rule
		/// in GetRuleOrder order (name right-aligned in 30%, value in 70%), then a closing "}". It
		/// returns the height used, e.g. three rules give 60 + 3 × 30 + 30 = 180; with no
		/// ActiveControl it returns 0.
		/// </summary>
		public Scalar StyleMatchPanel(Panel pnl, string selectors, Style matched)
		{
			Scalar panelHeight = 0;
			Label editLabel = new Label();
			editLabel.Style.Location = Scalar2.Zero;
			editLabel.Style.Width = Scalar._100;
			editLabel.Style.Height = 60;

			editLabel.Text = selectors + " {";
			pnl.Add(editLabel);

			if (ActiveControl != null)
			{
				List<string> ruleOrder = matched.GetRuleOrder();
				Dictionary<string, object> ruleMap = matched.GetRules();
				// The header sits at Y 0, so rows start at its bottom, 60.
				panelHeight = editLabel.Style.Rectangle.Bottom;

				if (ruleOrder.Count > 0)
				{
					for (int i = 0; i < ruleOrder.Count; i++)
					{
						Label nameLabel = new Label();

						nameLabel.Style.X = 0;
						nameLabel.Style.Y = panelHeight;
						nameLabel.Style.Width = Scalar.Pct(0.3f);
						nameLabel.Style.Height = 30;
						nameLabel.Style.TextAlign = HorizontalAlign.Right;
						nameLabel.Text = ruleOrder[i] + ": ";

						pnl.Add(nameLabel);

						Label valueLabel = new Label();

						valueLabel.Style.X = Scalar.Pct(0.3f);
						valueLabel.Style.Y = panelHeight;
						valueLabel.Style.Width = Scalar.Pct(0.7f);
						valueLabel.Style.Height = 30;
						valueLabel.Style.TextAlign = HorizontalAlign.Left;

						object value = ruleMap[ruleOrder[i]];

						valueLabel.Text = value != null ? value.ToString() : "null";

						pnl.Add(valueLabel);

						panelHeight += valueLabel.Style.Height;
					}

					Label endLabel = new Label();
					endLabel.Style.X = 0;
					endLabel.Style.Y = panelHeight;
					endLabel.Style.Width = Scalar.Pct(0.3f);
					endLabel.Style.Height = 30;
					endLabel.Style.TextAlign = HorizontalAlign.Right;
					endLabel.Text = "}";

					pnl.Add(endLabel);

					panelHeight += endLabel.Style.Height;
				}
				else
				{
					// A style with no rules is shown on the header alone as "selectors { }", and
					// the height stays 60.
					editLabel.Text += " }";
				}
			}

			return panelHeight;
		}

		public List<Control> GetSearchResults(string searchText)
		{
			var selector = ControlSelector.Parse(searchText);
			// Every control on the screen that matches the parsed selector is returned.
			return selector.Filter(Control.GUI.Screen);
		}

		public void ConductSearch(string searchText)
		{
			List<Control> results = GetSearchResults(searchText);
			ListView searchResults = ControlSelector.Parse("$ListView#debug-search-results").Get(this) as ListView;

			SetSearchResults(searchResults, results);
		}

		/// <summary>
		/// Sets the results of a search.
		/// </summary>
		/// <param name="results"></param>
		protected void SetSearchResults(ListView list, List<Control> results)
		{
			if (list != null)
			{
				// Old items are removed before the new results are added.
				list.DestroyChildren();

				if (results.Count > 0)
				{
					for (int i = 0; i < results.Count; i++)
					{
						string selector = results[i].GetIndividualSelector().ToString();
						Control choice = list.AddItem(selector);

						choice.Style.Set("control", results[i]);
						choice.Style.TextWrap = true;
						// Each item is as tall as its selector text, wrapped at the list's display
						// width, plus 5.
						choice.Style.Height = TextLayer.Measure(choice.CascadedStyle.Font.GetSpriteFont(), selector, true, list.DisplayRectangle.Width, 1f).Y + 5;
					}

					// The first match is selected right away, so the styles panel fills without a
					// click.
					SelectTarget(results[0]);
				}
				else
				{
					Control noResults = list.AddItem("No matching Controls found.");

					// The placeholder has no stored control, so it is made unselectable.
					noResults.Style.Selectable = false;
					noResults.Style.Height = 30;
				}
			}
		}

		public void SelectTarget(Control toSelect)
		{
			// A null target is ignored, and the previous ActiveControl and its panel stay as they
			// were.
			if (toSelect != null)
			{
				this.ActiveControl = toSelect;

				UpdateStyles();
			}
		}
	}
}
