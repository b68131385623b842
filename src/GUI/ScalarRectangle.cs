using System;
using XEL.Graphics;
using XEL.Input;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
	/// <summary>
	/// Rectangle whose coordinates each combine a percent of the container with a pixel offset.
	/// </summary>
	public struct ScalarRectangle : IScalarHostTwo
	{
        public Scalar2 Location;
        public Scalar2 Size;
        /// <summary>
        /// Left coordinate of the <see cref="ScalarRectangle"/>'s location.
        /// </summary>
        public Scalar X 
        { 
            get
            {
                return Location.X;
            }
            set
            {
                Location.X = value;
            }
        }
        /// <summary>
        /// Top coordinate of the <see cref="ScalarRectangle"/>'s location.
        /// </summary>
        public Scalar Y
        {
            get
            {
                return Location.Y;
            }
            set
            {
                Location.Y = value;
            }
        }
        /// <summary>
        /// Width of the <see cref="ScalarRectangle"/>'s size.
        /// </summary>
        public Scalar Width
        {
            get
            {
                return Size.X;
            }
            set
            {
                Size.X = value;
            }
        }
        /// <summary>
        /// Height of the <see cref="ScalarRectangle"/>'s size.
        /// </summary>
        public Scalar Height
        {
            get
            {
                return Size.Y;
            }
            set
            {
                Size.Y = value;
            }
        }
        /// <summary>
        /// A point that represents the <see cref="ScalarRectangle"/>'s top-left corner.
        /// </summary>
        public Scalar2 TopLeft
        {
            get
            {
                return Location;
            }
        }
        /// <summary>
        /// A point that represents the <see cref="ScalarRectangle"/>'s top-right corner.
        /// </summary>
        public Scalar2 TopRight
        {
            get
            {
                return new Scalar2(Location.X + Size.X, Location.Y);
            }
        }
        /// <summary>
        /// A point that represents the <see cref="ScalarRectangle"/>'s bottom-left corner.
        /// </summary>
        public Scalar2 BottomLeft
        {
            get
            {
                return new Scalar2(Location.X, Location.Y + Size.Y);
            }
        }
        /// <summary>
        /// A point that represents the <see cref="ScalarRectangle"/>'s bottom-right corner.
        /// </summary>
        public Scalar2 BottomRight
        {
            get
            {
                return new Scalar2(Location.X + Size.X, Location.Y + Size.Y);
            }
        }
        /// <summary>
        /// A point that represents the <see cref="ScalarRectangle"/>'s center.
        /// </summary>
        public Scalar2 Center
        {
            get
            {
                // Halves both the percent and offset parts, so the centre resolves correctly
                // against any container size.
                return new Scalar2(Location.X + Size.X / 2, Location.Y + Size.Y / 2);
            }
        }
        // Static data

		public static readonly ScalarRectangle Empty = new ScalarRectangle();
		
        // Constructors

        public ScalarRectangle(Scalar2 location, Scalar2 size)
        {
            Location = location;
            Size = size;
        }

        public ScalarRectangle(Scalar x, Scalar y, Scalar width, Scalar height)
        {
            Location = new Scalar2(x, y);
            Size = new Scalar2(width, height);
        }

        // Methods

        /// <summary>
        /// Moves the <see cref="ScalarRectangle"/> in an arbitrary direction.
        /// </summary>
        public void Move(Scalar2 distance)
        {
            Location += distance;
        }

        /// <summary>
        /// Moves the <see cref="ScalarRectangle"/> in an arbitrary direction.
        /// </summary>
        public void Move(Scalar distanceX, Scalar distanceY)
        {
            Location.X += distanceX;
            Location.Y += distanceY;
        }

        /// <summary>
        /// Gets a reference to a new <see cref="ScalarRectangle"/> resulting from adding margin or padding spacing.
        /// </summary>
        public ScalarRectangle Add(Scalar4 spacing)
        {
            // Grows outward: the location moves up-left and the size gains both opposite sides.
            return new ScalarRectangle(this.Left - spacing.Left, this.Top - spacing.Top,
                this.Size.X + spacing.Left + spacing.Right,
                this.Size.Y + spacing.Top + spacing.Bottom);
        }

        /// <summary>
        /// Gets a reference to a new <see cref="ScalarRectangle"/> resulting from adding a border.
        /// </summary>
        public ScalarRectangle Add(Border border)
        {
            return new ScalarRectangle(this.Left - border.Left.Width, this.Top - border.Top.Width,
                this.Size.X + border.Left.Width + border.Right.Width,
                this.Size.Y + border.Top.Width + border.Bottom.Width);
        }

        /// <summary>
        /// Gets a reference to a new <see cref="ScalarRectangle"/> resulting from subtracting margin or padding spacing.
        /// </summary>
        public ScalarRectangle Subtract(Scalar4 spacing)
        {
            return new ScalarRectangle(this.Left + spacing.Left, this.Top + spacing.Top,
                this.Size.X - spacing.Left - spacing.Right,
                this.Size.Y - spacing.Top - spacing.Bottom);
        }

        /// <summary>
        /// Gets a reference to a new <see cref="ScalarRectangle"/> resulting from subtracting a border.
        /// </summary>
        public ScalarRectangle Subtract(Border border)
        {
            return new ScalarRectangle(this.Left + border.Left.Width, this.Top + border.Top.Width,
                this.Size.X - border.Left.Width - border.Right.Width,
                this.Size.Y - border.Top.Width - border.Bottom.Width);
        }

        /// <summary>
        /// Gets a <see cref="Microsoft.Xna.Framework.Rectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> data, by ignoring percent.
        /// </summary>
        public Microsoft.Xna.Framework.Rectangle ToRectangle()
        {
            // Percent parts are dropped and offsets are truncated toward zero. Only meaningful
            // after ToOffset.
            return new Microsoft.Xna.Framework.Rectangle((int)Location.X.Offset, (int)Location.Y.Offset, (int)Size.X.Offset, (int)Size.Y.Offset);
        }

        /// <summary>
        /// Gets a <see cref="Microsoft.Xna.Framework.Rectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> percent || offset data.
        /// </summary>
        public Microsoft.Xna.Framework.Rectangle ToRectangle(Vector2 containerSize)
        {
            return ToOffset(containerSize).ToRectangle();
        }

        /// <summary>
        /// Gets a <see cref="Microsoft.Xna.Framework.Rectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> data, by applying percent data on container.
        /// </summary>
        public Microsoft.Xna.Framework.Rectangle ToRectangle(float containerWidth, float containerHeight)
        {
            return ToOffset(containerWidth, containerHeight).ToRectangle();
        }

        /// <summary>
        /// Gets a <see cref="ScalarRectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> offset data, by applying percent data on container.
        /// </summary>
        public ScalarRectangle ToOffset(Vector2 containerSize)
        {
            return ToOffset(containerSize.X, containerSize.Y);
        }

        /// <summary>
        /// Gets a <see cref="ScalarRectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> offset data, by applying percent data on container.
        /// </summary>
        public ScalarRectangle ToOffset(float containerWidth, float containerHeight)
        {
            // Left and top are floored and the extent is ceiled, so the pixel rectangle covers the
            // whole fractional area. Example: 50% of 101 plus 0 gives left 50; right 100% of 101
            // gives width ceil(101 - 50) = 51.
            float left = (float)Math.Floor((this.Left.Percent * containerWidth) + Left.Offset);
            float top = (float)Math.Floor((this.Top.Percent * containerHeight) + Top.Offset);
            return new ScalarRectangle(left, top,
                (float)Math.Ceiling((this.Right.Percent * containerWidth) + Right.Offset - left),
                (float)Math.Ceiling((this.Bottom.Percent * containerHeight) + Bottom.Offset - top));
        }

        /// <summary>
        /// Gets a <see cref="ScalarRectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> offset data, by applying percent data on container.
        /// </summary>
        public IScalarHostTwo ToOffsetI(float containerAxisX, float containerAxisY)
        {
            return ToOffset(containerAxisX, containerAxisY);
        }

        /// <summary>
        /// Gets a <see cref="ScalarRectangle"/> from this <see cref="ScalarRectangle"/> as <see cref="Scalar"/> offset data, by applying percent data on container.
        /// </summary>
        public ScalarRectangle ToOffsetAlign(float containerWidth, float containerHeight)
        {
            // Like ToOffset but keeps fractional pixels, with no rounding.
            float left = (this.Left.Percent * containerWidth) + Left.Offset;
            float top = (this.Top.Percent * containerHeight) + Top.Offset;
            return new ScalarRectangle(left, top,
                (this.Right.Percent * containerWidth) + Right.Offset - left,
                (this.Bottom.Percent * containerHeight) + Bottom.Offset - top);
        }

        // Properties

        /// <summary>
        /// Left coordinate of the <see cref="ScalarRectangle"/>'s location.
        /// </summary>
        public Scalar Left
        {
            get { return Location.X; }
            set
            {
                Location.X = value;
            }
        }

        /// <summary>
        /// Top coordinate of the <see cref="ScalarRectangle"/>'s location.
        /// </summary>
        public Scalar Top
        {
            get { return Location.Y; }
            set
            {
                Location.Y = value;
            }
        }

        /// <summary>
        /// Right coordinate of the <see cref="ScalarRectangle"/>'s size.
        /// </summary>
        public Scalar Right
        {
            get { return Location.X + Size.X; }
            set
            {
                // Setting Right keeps Left fixed and changes the width.
                Size.X = value - Location.X;
            }
        }

        /// <summary>
        /// Bottom coordinate of the <see cref="ScalarRectangle"/>'s size.
        /// </summary>
        public Scalar Bottom
        {
            get { return Location.Y + Size.Y; }
            set
            {
                Size.Y = value - Location.Y;
            }
        }

        /// <summary>
        /// Setting Min moves the top-left corner while keeping Max fixed. The size is adjusted
        /// before the location changes, because the adjustment needs the old location.
        /// </summary>
        public Scalar2 Min
        {
            get
            {
                return Location;
            }
            set
            {
                Size.X.Percent += Location.X.Percent - value.X.Percent;
                Size.X.Offset += Location.X.Offset - value.X.Offset;
                Size.Y.Percent += Location.Y.Percent - value.Y.Percent;
                Size.Y.Offset += Location.Y.Offset - value.Y.Offset;
                Location = value;
            }
        }

        public Scalar2 Max
        {
            get
            {
                return Location + Size;
            }
            // Keeps the location and changes the size so the bottom-right corner lands on the
            // value.
            set
            {
                Size.X.Percent = value.X.Percent - Location.X.Percent;
                Size.X.Offset = value.X.Offset - Location.X.Offset;
                Size.Y.Percent = value.Y.Percent - Location.Y.Percent;
                Size.Y.Offset = value.Y.Offset - Location.Y.Offset;
            }
        }
        // Parsing
        public static implicit operator Microsoft.Xna.Framework.Rectangle(ScalarRectangle pureOffsetRect)
        {
            return pureOffsetRect.ToRectangle();
        }
        public static implicit operator ScalarRectangle(Microsoft.Xna.Framework.Rectangle rect)
        {
            return new ScalarRectangle(rect.X, rect.Y, rect.Width, rect.Height);
        }
        public static ScalarRectangle operator +(ScalarRectangle rect, Scalar4 spacing)
        {
            return rect.Add(spacing);
        }
        public static ScalarRectangle operator +(ScalarRectangle rect, Border border)
        {
            return rect.Add(border);
        }
        public static ScalarRectangle operator -(ScalarRectangle rect, Scalar4 spacing)
        {
            return rect.Subtract(spacing);
        }
        public static ScalarRectangle operator -(ScalarRectangle rect, Border border)
        {
            return rect.Subtract(border);
        }
        public static bool operator !=(ScalarRectangle first, ScalarRectangle second)
        {
            return !(first == second);
        }
        public static bool operator ==(ScalarRectangle first, ScalarRectangle second)
        {
            return first.Equals(second);
        }
        public override bool Equals(object other)
        {
            if (!(other is ScalarRectangle))
                return false;
            return Equals((ScalarRectangle)other);
        }
        public bool Equals(ScalarRectangle other)
        {
            return Location == other.Location && Size == other.Size;
        }
        public override int GetHashCode()
        {
            return Location.GetHashCode() ^ Size.GetHashCode();
        }
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", Location.X, Location.Y, Size.X, Size.Y);
        }

        // Contains

        /// <summary>
        /// Decides whether the <see cref="Microsoft.Xna.Framework.Rectangle"/> contains a specified <see cref="Microsoft.Xna.Framework.Point"/>.
        /// </summary>
        public bool Contains(Microsoft.Xna.Framework.Point point)
        {
            return
                   (Location.X.Offset <= point.X) && (point.X <= Location.X.Offset + Size.X.Offset)
                && (Location.Y.Offset <= point.Y) && (point.Y <= Location.Y.Offset + Size.Y.Offset);

        }

        /// <summary>
        /// Decides whether the <see cref="Microsoft.Xna.Framework.Rectangle"/> contains a specified <see cref="Microsoft.Xna.Framework.Point"/>.
        /// </summary>
        public bool Contains(Scalar2 point)
        {
            return
                   (Location.X.Offset <= point.X) && (point.X <= Location.X.Offset + Size.X.Offset)
                && (Location.Y.Offset <= point.Y) && (point.Y <= Location.Y.Offset + Size.Y.Offset);

        }

        /// <summary>
        /// Decides whether the <see cref="Microsoft.Xna.Framework.Rectangle"/> contains a specified <see cref="Microsoft.Xna.Framework.Vector2"/>.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return
                   (Location.X.Offset <= point.X) && (point.X <= Location.X.Offset + Size.X.Offset)
                && (Location.Y.Offset <= point.Y) && (point.Y <= Location.Y.Offset + Size.Y.Offset);

        }
	}
}
