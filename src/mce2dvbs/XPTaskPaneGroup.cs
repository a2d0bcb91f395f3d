/*
 * Draws a collapsible panel with a rounded gradient title bar, an optional icon, a bold caption
 * and a round chevron button, and animates it between full height and title height when the title
 * is clicked. All colors come from the IColorTable, which is also pushed to child XPLink controls.
 * A state change runs UpdateDisplayedState, which changes Height in 4-pixel steps while shifting
 * children and the fade alpha. Each step pumps messages and reports to a parent XPTaskPane through
 * GroupMoved, and GroupStateChanged is raised at the end. The moving flag marks a running
 * animation and gates mouse handling.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Drawing.Imaging;

using System.Drawing.Drawing2D;

namespace Syretro.Mce.mce2dvbs
{
	/// <summary>
	/// Event handler delegate for GroupStateChanged events.
	/// </summary>
	public delegate void GroupStateChangedEventHandler( object sender, GroupEventArgs e );

	/// <summary>
	/// Contains event information for GroupStateChanged events.
	/// </summary>
	public class GroupEventArgs : EventArgs
	{
		/// <summary>
		/// The group whose state changed, set once by the constructor.
		/// </summary>
		private XPTaskPaneGroup group;

		public GroupEventArgs( XPTaskPaneGroup group )
		{
			this.group = group;
		}

		/// <summary>
		/// Gets the XPTaskPaneGroup that caused the event.
		/// </summary>
		/// <value>An XPTaskPaneGroup representing the XPTaskPaneGroup that caused the event</value>
		public XPTaskPaneGroup Group
		{
			get
			{
				return group;
			}
		}
	}

	/// <summary>
	/// Represents a collapisble group in a TaskPane control.
	/// </summary>
	[ToolboxBitmap( typeof( XPTaskPaneGroup ), "XPTaskPaneGroup.bmp" )]
	public class XPTaskPaneGroup : ContainerControl
	{

		#region Event Definitions
		/// <summary>
		/// Raised when group state has changed.
		/// <seealso cref="GroupState"/>
		/// </summary>
		[Category("State"), Description("Raised when group state has changed.")]
		public event GroupStateChangedEventHandler GroupStateChanged;
		#endregion

		#region Private Member Variables
		/// <summary>
		/// The requested state, which can differ from what is drawn until UpdateDisplayedState
		/// runs; that happens only once the control is created.
		/// </summary>
		private GroupState state = GroupState.Expanded;
		/// <summary>
		/// Opacity of the body fill and border; the animation sets it to Height over groupHeight
		/// times 255, then resets it to 255 after expanding and 0 after collapsing.
		/// </summary>
		private int alpha = 255;

		/// <summary>
		/// titleHeight grows to the image height when the image is taller but never drops below
		/// minTitleHeight; header, caption and chevron positions derive from both values.
		/// </summary>
		private int minTitleHeight = 24;
		private int titleHeight = 24;
		/// <summary>
		/// The expanded height to restore; it starts at the constructor size and is captured again
		/// from Height at each collapse.
		/// </summary>
		private int groupHeight;
		private int iconBorder = 4;
		private int expandBorder = 4;

		private bool specialTasks = false;
		private bool allowExpandCollapse = true;

		/// <summary>
		/// True while an expand or collapse animation runs; the mouse handlers skip repainting and
		/// toggling, so messages pumped by the animation cannot start a nested animation from a
		/// click.
		/// </summary>
		internal bool moving;

		/// <summary>
		/// Used to draw the title image in gray when the control is disabled.
		/// </summary>
		private ColorMatrix grayMatrix;
		private ImageAttributes grayAttributes;

		private IColorTable colorTable = ColorTables.Dynamic;

		private Image image = null;  
		#endregion

		#region Constructor
		public XPTaskPaneGroup()
		{
			// Double buffering with user painting avoids flicker during the stepwise height
			// animation; transparent back-color support is needed for BackColor to be Transparent.
			this.SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			this.SetStyle( ControlStyles.ResizeRedraw, true );
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.DoubleBuffer, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.ContainerControl, true );
			this.moving = false;

			base.BackColor = Color.Transparent;
			this.colorTable = ColorTables.Dynamic;

			this.SuspendLayout();
			this.ResizeRedraw = true;
			this.Size = new Size( 144, 96 );
			this.ResumeLayout( false );

			// The default size becomes the height restored on the first expand.
			this.groupHeight = this.Height;

			this.grayMatrix = new ColorMatrix( );
			
			// Each output color channel becomes the average of the source red, green and blue,
			// which turns the image gray; alpha keeps its identity row.
			this.grayMatrix.Matrix00 = 1/3f;
			this.grayMatrix.Matrix01 = 1/3f;
			this.grayMatrix.Matrix02 = 1/3f;
			this.grayMatrix.Matrix10 = 1/3f;
			this.grayMatrix.Matrix11 = 1/3f;
			this.grayMatrix.Matrix12 = 1/3f;
			this.grayMatrix.Matrix20 = 1/3f;
			this.grayMatrix.Matrix21 = 1/3f;
			this.grayMatrix.Matrix22 = 1/3f;

			this.grayAttributes = new ImageAttributes( );
			this.grayAttributes.SetColorMatrix( this.grayMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap );
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Draws the button at (x, y) only when expand and collapse are allowed. It draws a filled
		/// circle in the header start color, three outer rings in the button color at alpha 96, 64
		/// and 32 as a glow, and a solid outline. On top comes an up glyph when expanded or a down
		/// glyph when collapsed.
		/// </summary>
		private void DrawChevron( Graphics g, int x, int y, int diameter )
		{
			if( this.allowExpandCollapse )
			{
				Color fore = Color.White;
				Color back = Color.White;
				Color title = Color.White;

				Color buttonRing1 = Color.White;
				Color buttonRing2 = Color.White;
				Color buttonRing3 = Color.White;

				ColorCollection colors = ColorTable.Colors;

				if( this.specialTasks )
				{
					back = colors[TableColor.SystemTaskHeaderStart];
					title =	colors[TableColor.SystemTaskHeaderTextNormal];

					fore = colors[TableColor.SystemTaskButtonColor];

					buttonRing3 = colors[TableColor.SystemTaskButtonColor];
				}
				else
				{
					back = colors[TableColor.NormalTaskHeaderStart];
					title =	colors[TableColor.NormalTaskHeaderTextNormal];

					fore = colors[TableColor.NormalTaskButtonColor];

					buttonRing3 = colors[TableColor.NormalTaskHeaderTextHover];

				}

				// Copies of the original header colors are kept so the disabled branch can gray
				// them; buttonRing3 is never grayed and becomes the glyph color while the title is
				// hot.
				buttonRing1 = Color.FromArgb( back.ToArgb() );
				buttonRing2 = Color.FromArgb( title.ToArgb() );


				int combined;

				if( !this.Enabled )
				{
					// Disabled gray is the plain channel average, so for example (60, 120, 240)
					// becomes (140, 140, 140).
					combined = (fore.R + fore.G + fore.B)/3;
					fore = Color.FromArgb( combined, combined, combined );

					combined = (buttonRing1.R + buttonRing1.G + buttonRing1.B)/3;
					back = Color.FromArgb( combined, combined, combined );

					combined = (buttonRing2.R + buttonRing2.G + buttonRing2.B)/3;
					title = Color.FromArgb( combined, combined, combined );
				}

				g.SmoothingMode = SmoothingMode.AntiAlias;
									
				SolidBrush backBrush = new SolidBrush( back );
				
				g.FillEllipse( backBrush, x, y, diameter-(0.25f), diameter-(0.6f) );

				Pen backPen = new Pen( Color.FromArgb( 96, fore ), 1.5f );
							
				g.DrawEllipse( backPen, x, y, diameter+(0.55f), diameter+(0.4f) );
				backPen.Dispose();

				backPen = new Pen( Color.FromArgb( 64, fore ), 1.5f );

				g.DrawEllipse( backPen, x, y, diameter+(1.55f), diameter+(1.4f) );
				backPen.Dispose();

				backPen = new Pen( Color.FromArgb( 32, fore ), 1.5f );

				g.DrawEllipse( backPen, x, y, diameter+(2.55f), diameter+(2.4f) );
				backPen.Dispose();

				backPen = new Pen( fore, 1.5f );
				
				g.DrawEllipse( backPen, x, y, diameter-(0.25f), diameter-(0.6f) );
				backPen.Dispose();

				backBrush.Dispose();

				g.SmoothingMode = SmoothingMode.None;

				DrawUtil.DrawGlyph( (this.GroupState == GroupState.Expanded ? Glyph.Up : Glyph.Down), (this.IsHot() ? buttonRing3 : title), g, x, y+1 );
			}
		}
		private bool IsHot()
		{
			// Cursor.Position is in screen coordinates, so it is converted to client coordinates
			// before the title hit test.
			Point p = PointToClient( Cursor.Position );

			return( IsOverTitle( p.X, p.Y ) && this.allowExpandCollapse );
		}

		private bool IsOverTitle( int xPos, int yPos )
		{
			// The hit area is the whole title band, full width and titleHeight tall, including any
			// image.
			Rectangle rect = new Rectangle( 0, 0, Width, titleHeight );

			if( rect.Contains( xPos, yPos ) )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shifts every child by delta pixels and hides any child whose top ends above titleHeight
		/// + 4. Children therefore slide under the title bar and vanish while collapsing, and
		/// reappear while expanding.
		/// </summary>
		private void MoveChildren( int delta )
		{
			foreach( Control c in this.Controls )
			{
				c.Top += delta;

				if( c.Top < titleHeight + 4 )
				{
					c.Visible = false;
				}
				else
				{
					c.Visible = true;
				}
			}
		}
				
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);
			
			// New XPLink children take this group's color table so they match the header colors.
			if( e.Control is XPLink )
			{
				(e.Control as XPLink).ColorTable = this.colorTable;
			}
		}
		private void OnGroupStateChanged( GroupEventArgs e )
		{
			if( GroupStateChanged != null )
			{
				GroupStateChanged( this, e );
			}
		}
		
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			
			// The GroupState setter does not apply a state set before the handle existed, so it is
			// applied here. For example, a group set to Collapsed before load runs the collapse
			// animation down to its title height.
			if( !this.DesignMode )
			{
				UpdateDisplayedState();
			}
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			if( !this.moving )
			{
				// Resetting the cursor and repainting makes the title and chevron drop their hover
				// colors.
				Cursor = Cursors.Default;

				Refresh();
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// The hand cursor shows only over a clickable title with no mouse button held;
			// repainting on every move keeps the hover colors in step with IsHot.
			if( e.Button == MouseButtons.None && this.IsOverTitle( e.X, e.Y ) && !moving && this.allowExpandCollapse )
			{
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Default;
			}

			if( !this.moving )
			{
				Refresh();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			// A left button released over the title flips between Expanded and Collapsed and runs
			// the animation at once; the DesignMode check keeps the designer from toggling groups.
			if( !this.DesignMode && e.Button == MouseButtons.Left && this.IsOverTitle( e.X, e.Y ) && !moving && this.allowExpandCollapse )
			{
				if( state == GroupState.Expanded )
				{
					state = GroupState.Collapsed;
				}
				else if( state == GroupState.Collapsed )
				{
					state = GroupState.Expanded;
				}

				UpdateDisplayedState();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// Colors come from the SystemTask entries when SpecialTasks is set and from the
				// NormalTask entries otherwise.
				ColorCollection colors = ColorTable.Colors;
			
				Color start = 
					( this.specialTasks ? 
						colors[TableColor.SystemTaskHeaderStart] :
						colors[TableColor.NormalTaskHeaderStart] );

				Color end =
					( this.specialTasks ?
						colors[TableColor.SystemTaskHeaderEnd] :
						colors[TableColor.NormalTaskHeaderEnd] );

				Color fore =Color.Transparent;

				if( IsHot() )
				{
					fore = ( this.specialTasks ? 
						colors[TableColor.SystemTaskHeaderTextHover] :
						colors[TableColor.NormalTaskHeaderTextHover]);
				}
				else
				{
					fore = ( this.specialTasks ? 
						colors[TableColor.SystemTaskHeaderTextNormal] :
						colors[TableColor.NormalTaskHeaderTextNormal]);
				}

				e.Graphics.PageUnit = GraphicsUnit.Pixel;

				int cornerRadius = 3;
				// With radius 3, adjRadius is 1 by integer division. The path runs along the top,
				// arcs the top-right corner, goes down the right edge and across the bottom, and
				// closes through a top-left arc, so only the top corners are rounded.
				int adjRadius = cornerRadius/2;		

				Rectangle rect = ClientRectangle;
				
				if( rect.Width <= 0 )
				{
					return;
				}

				if( rect.Height <= 0 )
				{
					return;
				}

				// Only the title band is painted here; OnPaintBackground paints the body.
				rect.Height = titleHeight;

				// Take into account additional height added by image
				int extra = 0;

				if( this.image != null )
				{
					// With a 32-pixel image, titleHeight is 32 and extra is 8, so the gradient
					// band covers the lower 24 pixels. The image, centered in the full
					// titleHeight, reaches above the band.
					extra = titleHeight - minTitleHeight;

					if( extra < 0 )
					{
						extra = 0;
					}

					rect.Offset( 0, extra );

					rect.Height -= extra;
				}

				GraphicsPath gp = new GraphicsPath();

				gp.AddLine( rect.Left+adjRadius, rect.Top, rect.Right-cornerRadius-1, rect.Top );
				gp.AddArc( rect.Right-cornerRadius-1, rect.Top, cornerRadius, cornerRadius, 270, 90 );
				gp.AddLine( rect.Right, rect.Top+adjRadius, rect.Right, rect.Bottom );
				gp.AddLine( rect.Right, rect.Bottom, rect.Left-1, rect.Bottom );
				gp.AddArc( rect.Left, rect.Top, cornerRadius, cornerRadius, 180, 90 );
								
				if( this.Enabled )
				{
					LinearGradientBrush brush = new LinearGradientBrush( rect, start, end, LinearGradientMode.Vertical ); 
					
					// Factors 0, 0 and 1 at positions 0, 0.5 and 1 keep the start color for the
					// upper half and blend to the end color over the lower half.
					Blend blend = new Blend(3);
					
					blend.Factors[0] = 0f;
					blend.Factors[1] = 0.00f;
					blend.Factors[2] = 1.0f;
					
					blend.Positions[0] = 0.0f;
					blend.Positions[1] = 0.5f;
					blend.Positions[2] = 1.0f;
					
					brush.Blend = blend;
					
					e.Graphics.FillPath( brush, gp );

					brush.Dispose();
				}
				else
				{
					// When disabled, both gradient ends are reduced to their channel average and
					// the same blend is used.
					Color grayStart = start;
					Color grayEnd = end;

					int combined;

					combined = (grayStart.R + grayStart.G + grayStart.B)/3;
					grayStart = Color.FromArgb( combined, combined, combined );

					combined = (grayEnd.R + grayEnd.G + grayEnd.B)/3;
					grayEnd = Color.FromArgb( combined, combined, combined );

					LinearGradientBrush brush = new LinearGradientBrush( rect, grayStart, grayEnd, LinearGradientMode.Vertical ); 
					
					Blend blend = new Blend(3);
					
					blend.Factors[0] = 0f;
					blend.Factors[1] = 0.00f;
					blend.Factors[2] = 1.0f;
					
					blend.Positions[0] = 0.0f;
					blend.Positions[1] = 0.5f;
					blend.Positions[2] = 1.0f;
					
					brush.Blend = blend;
					
					e.Graphics.FillPath( brush, gp );

					brush.Dispose();
				}
				gp.Dispose();
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

				GraphicsUnit imageUnits = GraphicsUnit.Pixel;

				int xMove = iconBorder;


				if( this.image != null )
				{
					// An image narrower than titleHeight is inset by iconBorder and followed by a
					// 3-pixel gap, so a 16-pixel image in a 24-pixel title puts the caption at 4 +
					// 16 + 3 = 23. A wider image starts at x 0, with the caption at 4 plus its
					// width.
					xMove += this.image.Width + ( this.image.Width < titleHeight ? iconBorder - 1 : 0 );

					RectangleF srcRect = this.image.GetBounds( ref imageUnits );

					Rectangle imageRect = new Rectangle( ( this.image.Width < titleHeight ? iconBorder : 0 ), (titleHeight/2) - (this.image.Height/2), this.image.Width, this.image.Height );
										
					if( this.Enabled )
					{
						e.Graphics.DrawImage( this.image, imageRect, (int)srcRect.Left, (int)srcRect.Top, (int)srcRect.Width, (int)srcRect.Height, imageUnits );
					}
					else
					{	
						// Drawing through grayAttributes renders the disabled image in gray.
						e.Graphics.DrawImage( this.image, imageRect, (int)srcRect.Left, (int)srcRect.Top, (int)srcRect.Width, (int)srcRect.Height, imageUnits, grayAttributes );
					}
				}
				
				Font boldFont = new Font( this.Font, FontStyle.Bold );

				SolidBrush foreBrush = new SolidBrush( fore );

				float textX = xMove;
				// Leaves room for the chevron: Width minus the caption start minus titleHeight,
				// e.g. 144 - 23 - 24 = 97. Ellipsis trimming shortens longer captions.
				float textWidth = Width-textX-(titleHeight-this.expandBorder)-this.expandBorder;

				// The text box is fixed at minTitleHeight less two borders, 16 pixels, and is
				// centered vertically on the band using the bold font height.
				float textHeight = minTitleHeight - (2*this.expandBorder);

				float textY = rect.Top + rect.Height/2-boldFont.Height/2;

				RectangleF textRect = new RectangleF( textX, textY, textWidth, textHeight );

				StringFormat sf = new StringFormat();

				sf.Trimming = StringTrimming.EllipsisCharacter;

				if( this.Enabled )
				{
					e.Graphics.DrawString( Text, boldFont, foreBrush, textRect, sf );
				}
				else
				{
					Color disabled = System.Drawing.SystemColors.GrayText;

					ControlPaint.DrawStringDisabled( e.Graphics, Text, boldFont, disabled, textRect, sf );
				}

				sf.Dispose();
				foreBrush.Dispose();
				boldFont.Dispose();

				// The chevron is 24 pixels left of the right edge, since (24 - 4) + 4 = 24, and
				// its top is 9 pixels above the band's middle. Both values use minTitleHeight, so
				// a taller image does not move it within the band.
				int chevronX = rect.Right - (this.minTitleHeight-this.expandBorder)-this.expandBorder;
				int chevronY = rect.Top + rect.Height/2-9;

				DrawChevron( e.Graphics, chevronX, chevronY, 16 );
			}
			catch( System.Exception )
			{
			}
			
		}
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);


			try
			{
				// At or below title height the group has no body to fill or outline.
				if( this.Height <= titleHeight )
				{
					return;
				}

				ColorCollection colors = ColorTable.Colors;

				Color fill = ( this.specialTasks ? colors[TableColor.SystemTaskBoxFill] : colors[TableColor.NormalTaskBoxFill] );

				// The body fill and border carry the animation alpha, so they fade with the group
				// height while expanding or collapsing.
				fill = Color.FromArgb( this.alpha, fill );

				if( !this.Enabled )
				{
					// The disabled fill is an opaque gray made from the channel average and
					// ignores the alpha.
					Color color = ( this.specialTasks ? colors[TableColor.SystemTaskBoxFill] : colors[TableColor.NormalTaskBoxFill] );
					
					int combined = (color.R + color.G + color.B)/3;

					color = Color.FromArgb( combined, combined, combined );
					
					SolidBrush brush = new SolidBrush( color );

					e.Graphics.FillRectangle( brush, 0, this.titleHeight, ClientSize.Width-1, ClientSize.Height-1-this.titleHeight );
					
					brush.Dispose();
				}
				else
				{
					SolidBrush brush = new SolidBrush( fill );

					e.Graphics.FillRectangle( brush, 0, this.titleHeight, ClientSize.Width-1, ClientSize.Height-1-this.titleHeight );

					brush.Dispose();
				}

				Color border = ( this.specialTasks ? colors[TableColor.SystemTaskBoxBorder] : colors[TableColor.NormalTaskBoxBorder] );

				border = Color.FromArgb( this.alpha, border );

				Pen pen = new Pen( border );
				
				if( !this.Enabled )
				{
					int combined = (border.R + border.G + border.B)/3;

					pen.Dispose();
				    // The disabled border keeps the faded alpha but grays its color channels.
				    pen = new Pen( Color.FromArgb( border.A, combined, combined, combined ) );
				}


				// DrawRectangle covers one pixel more than its width and height, so the minus-one
				// sizes keep the right and bottom border lines inside the client area.
				e.Graphics.DrawRectangle( pen, 0, titleHeight, ClientSize.Width-1, ClientSize.Height-1-this.titleHeight );
				pen.Dispose();
				
			}
			catch( System.Exception )
			{
			}
		}
		#endregion
		#region Private Help Methods

		/// <summary>
		/// Pushes the current color table into each direct XPLink child; controls nested deeper are
		/// not visited.
		/// </summary>
		private void UpdateColorTable()
		{
			foreach( Control c in this.Controls )
			{
				if( c is XPLink )
				{
					(c as XPLink).ColorTable = this.colorTable;
				}
			}
		}
		/// <summary>
		/// Animates Height toward the current state only when it differs from what is shown. Each
		/// step moves children, changes Height by 4, updates alpha, reports to an XPTaskPane
		/// parent, pumps messages and sleeps 1 ms; a final step covers any remainder. Only a real
		/// change repaints and raises GroupStateChanged.
		/// </summary>
		private void UpdateDisplayedState()
		{
			bool change = false;

			switch( this.state )
			{
				case GroupState.Expanded:
					if( Height == titleHeight )
					{
						change = true;

						// For groupHeight 96 and titleHeight 24, distance is 72 and the loop runs
						// for i = 0, 4, …, 68. These 18 steps reach 96 exactly, so the remainder
						// step is skipped; a distance of 74 would leave 2 pixels for it.
						int distance = (this.groupHeight - this.titleHeight);
						int move = 4;

						moving = true;

						for( int i = 0; i <= (distance - move); i += move )
						{
							MoveChildren( move );

							Height += move;

							// At Height 28 of 96, alpha is 28 / 96 × 255, truncated to 74.
							this.alpha = (int)(((double)Height/(double)this.groupHeight) * 255);

							try
							{
								// Any exception from GroupMoved is swallowed so the animation
								// still finishes.
								if( this.Parent is XPTaskPane )
								{
									((XPTaskPane)this.Parent).GroupMoved( Name, move, Top );
								}
							}
							catch( System.Exception )
							{
							}

							// Pumping messages lets each new size paint; a title click handled
							// meanwhile sees moving set and starts no second animation.
							Application.DoEvents();

							Thread.Sleep( 1 );
						}

						this.alpha = 255;

						if( Height != this.groupHeight )
						{
							int rest = this.groupHeight-Height;

							MoveChildren( this.groupHeight-Height );
			
							Height += (this.groupHeight-Height);
							
							try
							{
								if( Parent is XPTaskPane )
								{
									((XPTaskPane)Parent).GroupMoved( Name, rest, Top );
								}
							}
							catch( System.Exception )
							{
							}
						
							Application.DoEvents();

							Thread.Sleep( 1 );
						}

						Height = this.groupHeight;

						moving = false;
					}

					break;

				case GroupState.Collapsed:

					if( Height != titleHeight )
					{
						change = true;

						// The current height becomes the height to restore, so a group resized
						// while expanded reopens at that size.
						this.groupHeight = Height;

						int distance = Height - titleHeight;
						int move = 4;

						moving = true;

						for( int i = 0; i <= (distance - move); i += move )
						{
							MoveChildren( -(move) );

							Height -= move;

							this.alpha = (int)(((double)Height/(double)this.groupHeight) * 255);

							try
							{
								if( this.Parent is XPTaskPane )
								{
									((XPTaskPane)this.Parent).GroupMoved( Name, -(move), Top );
								}
							}
							catch( System.Exception )
							{
							}

							Application.DoEvents();

							Thread.Sleep( 1 );
						}

						this.alpha = 0;

						if( Height != titleHeight )
						{
							int rest = Height-titleHeight;

							MoveChildren( -(Height-titleHeight) );

							Height -= ( Height-titleHeight );

							try
							{
								if( Parent is XPTaskPane )
								{
									((XPTaskPane)Parent).GroupMoved( Name, -(rest), Top );
								}
							}
							catch( System.Exception)
							{
							}
						
							Application.DoEvents();

							Thread.Sleep( 1 );
						}

						Height = titleHeight;

						moving = false;
					}

					break;
			}

			if( change )
			{
				Refresh();

				OnGroupStateChanged( new GroupEventArgs( this ) );
			}
		}		
		#endregion

		#region Public Properties
		/// <summary>
		/// Determines whether or not to allow the user to expand and collapse the group by clicking on the header.
		/// </summary>
		/// <value>True if the user should be able to expand and collapse the group by clicking the header, false otherwise.</value>
		[Category("Behavior"),Description("Determines whether or not to allow the user to expand and collapse the group by clicking on the header.")]
		[DefaultValue(true)]
		public bool AllowExpandCollapse
		{
			get
			{
				return this.allowExpandCollapse;
			}
			set
			{
				// Repainting is needed because the chevron and the hover colors depend on this
				// flag.
				this.allowExpandCollapse = value;

				Refresh();
			}
		}
		[Browsable(false)]
		[ReadOnly(true)]
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			// Ignored on purpose. The constructor sets Transparent through base.BackColor, and later
			// assignments must not change how the control is painted.
			set
			{
				// Do Nothing
			}
		}
		/// <summary>
		/// Gets or sets an IColorTable to use to color the control.
		/// </summary>
		/// <value>
		/// A class that implements the IColorTable interface.
		/// </value>
		[Browsable(false)]
		public IColorTable ColorTable
		{
			get
			{
				return this.colorTable;
			}
			set
			{
				// The new table also reaches existing XPLink children, and new ones get it in
				// OnControlAdded.
				this.colorTable = value;

				UpdateColorTable();

				Refresh();
			}
		}
		/// <summary>
		/// The display state of the task pane group.
		/// </summary>
		/// <value>
		/// A value from the GroupState enumeration.
		/// <seealso cref="GroupState"/>
		/// </value>
		[Category("Behavior"),Description("The display state of the task pane group."),DefaultValue(GroupState.Expanded)]
		public GroupState GroupState
		{
			get
			{
				return state;
			}

			set
			{
				GroupState oldState = state;	

				state = value;

				// The animation runs only for a real change on a created control outside design
				// mode; otherwise only the field is stored, and handle creation applies it outside
				// design mode.
				if( oldState != state && !DesignMode && Created )
				{
					UpdateDisplayedState();
				}
			}
		}

		/// <summary>
		/// The image that will be displayed on the left hand side of the title bar.
		/// </summary>
		/// <value>
		/// An Image object.
		/// </value>
		[Category("Appearance"),Description("The image that will be displayed on the left hand side of the title bar."),Localizable(true),DefaultValue(null),Editor(typeof(System.Drawing.Design.ImageEditor),typeof(System.Drawing.Design.UITypeEditor)),TypeConverter(typeof(System.Drawing.ImageConverter))]
		public Image Image
		{
			get
			{
				return this.image;
			}
			set
			{
				// Update Image
				this.image = value;
				// Title height follows the image height but not below minTitleHeight: a 32-pixel
				// image gives 32 and a 16-pixel one gives 24. Clearing the image keeps the
				// previous titleHeight.
				int oldTitleHeight = this.titleHeight;

				// Update Title Height
				if( value != null )
				{
					this.titleHeight = this.image.Height;

					if( this.titleHeight < this.minTitleHeight )
					{
						this.titleHeight = this.minTitleHeight;
					}
				}

				// A collapsed group shows only its title, so it follows the new title height,
				// and its children and the groups below move with it.
				if( this.state == GroupState.Collapsed && Created && this.titleHeight != oldTitleHeight )
				{
					// A 32-pixel image on a collapsed group with a 24-pixel title gives delta 8:
					// children move down 8, Height becomes 32, and the parent pane receives the
					// 8-pixel change.
					int delta = this.titleHeight - oldTitleHeight;

					MoveChildren( delta );

					Height = this.titleHeight;

					if( Parent is XPTaskPane )
					{
						((XPTaskPane)Parent).GroupMoved( Name, delta, Top );
					}
				}

				// Force Repaint
				Refresh();
			}
		}

		/// <summary>
		/// The display style of the task pane group.
		/// </summary>
		/// <value>
		/// True to display the group with special user colors, false otherwise.
		/// </value>
		[Category("Appearance"),DefaultValue(false),Description("The display style of the task pane group.")]
		public bool SpecialTasks
		{
			get
			{
				return specialTasks;
			}

			set
			{
				// Switches the header, body and chevron between the SystemTask and NormalTask
				// color sets.
				specialTasks = value;
				
				Refresh();
			}
		}

		/// <summary>
		/// The text contained in the title bar.
		/// </summary>
		/// <value>
		/// A string.
		/// </value>
		[Category("Behavior"),Description("The text contained in the title bar.")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				Refresh();
			}
		}
		#endregion
	}
}
