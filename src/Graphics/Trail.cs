/*
 * Builds a ribbon trail in 3D. A list of segments, each with a centre, an up direction and a
 * radius, has the newest position at its head. Move reuses the oldest segment at the front. Update
 * rebuilds two vertices per segment, with height and colour interpolated from start to end. Draw
 * renders those vertices as a triangle strip with the shared basic effect. Setting Length sizes
 * both the segment list and the vertex array; until then there are no segments, and Draw returns
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.Graphics
{
    public struct TrailSegment
    {
        public float Radius;
        public Vector3 Position;
        public Vector3 Up;
        /// <summary>
        /// With a unit Up vector, the top and bottom points lie Height apart, centred on Position.
        /// </summary>
        public Vector3 TopPoint { get { return Position + Up * Radius; } }
        public Vector3 BottomPoint { get { return Position - Up * Radius; } }
        public float Height
        {
            get { return Radius * 2; }
            set { Radius = value / 2; }
        }

        public TrailSegment(float radius)
        {
            this.Position = Vector3.Zero;
            this.Up = Vector3.Up;
            this.Radius = radius;
        }
        public TrailSegment(TrailSegment toCopy)
        {
            this.Radius = toCopy.Radius;
            this.Position = toCopy.Position;
            this.Up = toCopy.Up;
        }
    }

    public class Trail
    {
        /// <summary>
        /// Never below 4 once it has been set through Length.
        /// </summary>
        protected int CurrentLength;
        public int Length
        {
            get { return CurrentLength; }
            set {
                CurrentLength = value;
                // For example, a requested length of 2 becomes 4.
                if (CurrentLength < 4) {
                    CurrentLength = 4;
                }
                AdjustLength();
            }
        }
        public float StartHeight { get; set; }
        public float EndHeight { get; set; }
        public bool IsColored { get; set; }
        public IColor StartColor { get; set; }
        public IColor EndColor { get; set; }

        protected VertexPositionColorTexture[] VertexData;
        protected List<TrailSegment> Segments;
        protected int PrimitiveCount;

        public Trail()
        {
            Segments = new List<TrailSegment>();
            IsColored = true;
        }

        public Trail(Trail toCopy)
        {
            // Segments are structs and are copied one by one, so the two trails share no segment
            // storage.
            this.Segments = new List<TrailSegment>(toCopy.Segments.Count);

            for (var i = 0; i < toCopy.Segments.Count; i++) {
                Segments.Add(new TrailSegment(toCopy.Segments[i]));
            }

            this.EndHeight = toCopy.EndHeight;
            this.StartHeight = toCopy.StartHeight;
            // Setting Length after the segments are copied lets AdjustLength keep them and
            // allocate a fresh vertex array. The vertices themselves are rebuilt on the next
            // Update.
            this.Length = toCopy.Length;
            this.IsColored = toCopy.IsColored;
            this.StartColor = toCopy.StartColor;
            this.EndColor = toCopy.EndColor;
        }

        public void Update()
        {
            UpdateVerticesWithSegments();
        }
        public void Move(Vector3 vPosition, Vector3 vDirection)
        {
            Move(ref vPosition, ref vDirection);
        }
        public void Move(ref Vector3 pos, ref Vector3 dir)
        {
            if (Segments.Count == 0) { return; }

            // The oldest segment, at the end of the list, is moved to the front and keeps its
            // radius, so the count never changes.
            TrailSegment seg = Segments.Last();
            Segments.RemoveAt(Segments.Count - 1);
            seg.Position = pos;
            seg.Up = dir;
            Segments.Insert(0, seg);
        }
        public void SetLocation(Vector3 position)
        {
            // Every segment goes to the same point, so the ribbon has no extent until Move spreads
            // it out again.
            for (int i = 0; i < Segments.Count; i++) {
                TrailSegment seg = Segments[i];
                seg.Position = position;
                Segments[i] = seg;
            }
        }
        public void AdjustLength()
        {
            // Trimming drops the oldest segments. New segments are default structs, with a zero
            // radius, position and up vector.
            while (Segments.Count != Length) {
                if (Segments.Count > Length) {
                    Segments.RemoveAt(Segments.Count - 1);
                }
                else {
                    Segments.Add(new TrailSegment());
                }
            }
            UpdateVertexLength();
        }
        protected void UpdateVertexLength()
        {
            if (VertexData == null) {
                // Two vertices per segment form a strip with 2N - 2 triangles. For example, Length
                // 4 gives 8 vertices and 6 triangles.
                VertexData = new VertexPositionColorTexture[Length * 2];
                PrimitiveCount = (Length - 1) * 2;
            }
            else {
                Array.Resize(ref VertexData, Length * 2);
                PrimitiveCount = (Length - 1) * 2;
            }
        }
        protected void UpdateVerticesWithSegments()
        {
            TrailSegment point;
            int vIndex = 0;
            // The colours are read only for a coloured trail, which is the one that sets them.
            Color startCol = IsColored ? StartColor.ToXNA() : Color.White;
            Color endCol = IsColored ? EndColor.ToXNA() : Color.White;

            for (int s = 0; s < Segments.Count; s++) {
                // The factor is (s + 1) / count, so the head segment is already one step in and
                // the last segment reaches the end value exactly. With 4 segments the factors are
                // 0.25, 0.5, 0.75 and 1.
                float lerp = (1.0f / Segments.Count) * (s + 1);
                float h = MathHelper.Lerp(StartHeight, EndHeight, lerp);


                point = Segments[s];
                // The segment is a struct copy, so the new height is written back to the list.
                point.Height = h;
                Segments[s] = point;
                
                // For an uncoloured trail the vertex colours are not written here and keep
                // whatever the array already holds.
                if (IsColored) {
                    VertexData[vIndex].Color = Color.Lerp(startCol, endCol, lerp);
                    VertexData[vIndex + 1].Color = VertexData[vIndex].Color;
                }

                VertexData[vIndex].Position = point.TopPoint;
                VertexData[vIndex + 1].Position = point.BottomPoint;

                vIndex += 2;
            }
        }

        public void Draw(Matrix w, Matrix v, Matrix p)
        {
            // Nothing is drawn until a Length has set the primitive count.
            if (PrimitiveCount < 1) { return; }
            var device = Xel.Graphics.Device;
            // The ribbon shows from both sides, as every Draw3D shape does.
            device.RasterizerState = new RasterizerState { CullMode = CullMode.None };

            var basicEffect = Xel.Graphics.BasicEffect;
            basicEffect.World = w;
            basicEffect.View = v;
            basicEffect.Projection = p;
            basicEffect.VertexColorEnabled = true;
            basicEffect.TextureEnabled = false;
            basicEffect.Alpha = 1;

            basicEffect.ApplyDefaultPass();

            // This draws whatever VertexData holds, so Update must run after Move for the latest
            // positions to show.
            device.DrawUserPrimitives(PrimitiveType.TriangleStrip, VertexData, 0, PrimitiveCount);
        }
    }
}
