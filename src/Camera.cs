using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace XEL
{
  public class Camera : ICamera
  {
    /// <summary>
    /// View and Projection are rebuilt lazily: setters only raise these flags, and the matrix
    /// getters rebuild on the next read.
    /// </summary>
    bool ViewNeedsUpdate = true;
    bool ProjectionNeedsUpdate = true;
    Vector3 _position = Vector3.Zero;
    Vector3 _target = Vector3.Forward;
    Vector3 _up = Vector3.Up;
    private Matrix _view, _projection;
    public Vector2 _offCenter = Vector2.Zero;
    public bool UseFieldOfView = true;
    public ProjectionType _projectionType;
    public bool AutoUpdateListener = true;
    private AudioListener _listener = new AudioListener();
    private float _fieldOfView, _width, _height, _near, _far;
    public Vector3 Position
    {
      get { return _position; }
      set
      {
        if (_position != value)
        {
          ViewNeedsUpdate = true;
          _position = value;
        }
      }
    }
    /// <summary>Get or set target position of camera. Setting this value may change other members.</summary>
    public Vector3 Target
    {
      get { return _target; }
      set
      {
        if (_target != value)
        {
          ViewNeedsUpdate = true;
          _target = value;
        }
      }
    }
    /// <summary>Get or set the up vector of camera. Setting this value may change other members.</summary>
    public Vector3 Up
    {
      get { return _up; }
      set
      {
        if (_up != value)
        {
          ViewNeedsUpdate = true;
          _up = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the forward vector of the camera. Setting this value may change other members.
    /// </summary>
    public Vector3 Forward
    {
      // The target is placed one forward-length away from Position, so a forward vector of length
      // 5 puts Target 5 units ahead; Forward then reads back normalized.
      set { Target = Position + value; }
      get
      {
        // When Target equals Position the direction is undefined, so the default forward vector is
        // returned instead of normalizing a zero vector.
        if (Target != Position)
          return Vector3.Normalize(Target - Position);
        else /* there's not enough info to know which way the camera is facing, so return default */
          return Vector3.Forward;
      }
    }
    /// <summary>
    /// Get or set View matrix defining position and orientation of the camera.
    /// Do not set this value unless you are working with cameras that don't use the property view
    /// (if your camera uses position/target/up vectors).
    ///  Setting this property updates Target, Position, and Up vectors. Update Position
    ///  and LookAt property to modify this value. Check ViewNeedsUpdate property to get whether
    ///  View or Projection matrix can be updated.
    /// </summary>
    /// <seealso cref="UpdateView(Vector3, Vector3, Vector3)"/>
    /// <seealso cref="UpdateProjection"/>
    public Matrix View
    {
      set
      {
        // Setting a different view writes the derived position, target and up straight into the
        // backing fields, bypassing the property setters so ViewNeedsUpdate is not raised and the
        // assigned matrix is kept as given.
        if (View != value)
          DecomposeViewLookAt(value, out _position, out _target, out _up);
        _view = value;
      }
      get
      {
        if (ViewNeedsUpdate)
          UpdateView();
        return _view;
      }
    }
    /// <summary>
    /// Get or set world matrix of the camera. Setting this value will change View matrix.
    /// </summary>
    /// <seealso cref="View"/>
    public Matrix World
    {
      // The world matrix is treated as the inverse of the view, so setting it also runs the view
      // decomposition into position, target and up.
      set { this.View = Matrix.Invert(value); }
      get { return Matrix.Invert(this.View); }
    }
    /// <summary>
    /// Get or set the projection matrix of camera. Use method UpdateProjection to update this matrix.
    /// </summary>
    /// <seealso cref="UpdateProjection"/>
    public Matrix Projection
    {
      // Assigning a projection clears ProjectionNeedsUpdate, so the matrix set is the one read.
      set { _projection = value; ProjectionNeedsUpdate = false; }
      get
      {
        if (ProjectionNeedsUpdate)
          UpdateProjection();
        return _projection;
      }
    }
    /// <summary>Get or set projection type of camera.</summary>
    public ProjectionType ProjectionType
    {
      set { if (_projectionType != value) this.ProjectionNeedsUpdate = true; _projectionType = value; }
      get { return _projectionType; }
    }
    /// <summary>Gets or sets the off-center offset of the camera.</summary>
    public Vector2 OffCenter
    {
      get { return _offCenter; }
      set { if (_offCenter != value) this.ProjectionNeedsUpdate = true; _offCenter = value; }
    }
    /// <summary>Gets whether the camera is off-center or not.</summary>
    public bool IsOffCenter { get { return OffCenter != Vector2.Zero; } }
    /// <summary>Get or set field of view of camera if ProjectionType is Perspective.</summary>
    public float FieldOfView
    {
      set { if (_fieldOfView != value) this.ProjectionNeedsUpdate = true; _fieldOfView = value; }
      get { return _fieldOfView; }
    }
    /// <summary>Get or set camera view area width. Camera should know its view width to create
    /// appropriate viewing volume.</summary>
    public float Width
    {
      set { if (_width != value) this.ProjectionNeedsUpdate = true; _width = value; }
      get { return _width; }
    }
    /// <summary>Get or set camera view area height. Camera should know its view height to create
    /// appropriate viewing volume.</summary>
    public float Height
    {
      set { if (_height != value) this.ProjectionNeedsUpdate = true; _height = value; }
      get { return _height; }
    }
    /// <summary>
    /// Height of zero yields an infinite or NaN aspect ratio, which the field-of-view projection
    /// then receives.
    /// </summary>
    public float AspectRatio { get { return Width / Height; } }
    /// <summary>Get or set camera projection's near plane's distance from camera
    /// viewing position (Position). Make sure you are setting greater than zero value.</summary>
    public float Near
    {
      set { if (_near != value) this.ProjectionNeedsUpdate = true; _near = value; }
      get { return _near; }
    }
    /// <summary>Get or set camera projection's far plane's distance from camera viewing
    /// position (Position).</summary>
    public float Far
    {
      set { if (_far != value) this.ProjectionNeedsUpdate = true; _far = value; }
      get { return _far; }
    }
    /// <summary>Updates audio listnener of this camera using currently set properties.</summary>
    public void UpdateListener(AudioListener listener)
    {
      listener.Position = Position;
      listener.Up = Up;
      listener.Forward = Forward;
    }
    /// <summary>
    /// Updates audio listnener of this camera using currently set properties.
    /// <b>If you need to use seaparate audio listener just put false to AutoUpdateListener property of the camera. You can manually set Position and Orientation properties of the listener outside the camera class.</b>
    /// </summary>
    /// <seealso cref="AutoUpdateListener"/>
    public void UpdateListener() { UpdateListener(_listener); }
    /// <summary>
    /// Gets or sets audio listener of the camera for random access to underlying listener.
    /// If AutoUpdateListener is true camera will update properties of related listener automatically.
    /// </summary>
    /// <seealso cref="AutoUpdateListener"/>
    public AudioListener Listener
    {
      set { _listener = value; }
      get
      {
        // Reading Listener pushes the camera's position, up and forward into it each time while
        // AutoUpdateListener is true, overwriting any values set directly on the listener.
        if (AutoUpdateListener)
          UpdateListener(_listener);
        return _listener;
      }
    }
    /// <summary>Gets the frustum of this camera. Bounding frustum represents visibility boundaries of camera.</summary>
    public BoundingFrustum Frustum { get { return new BoundingFrustum(View * Projection); } }
    /// <summary>Initializes default properties of camera.</summary>
    public Camera()
      : this(Vector3.Zero, Vector3.Forward, Vector3.Up, MathHelper.ToRadians(45f), 800f, 600f, 1f, 1000f)
    { }
    /// <summary>Initializes a new instance of camera using position, target, and up vector of viewing. Also
    /// initializes viewing area and depth.</summary>
    public Camera(Vector3 position, Vector3 target, Vector3 up, float fieldOfView, float width, float height, float near, float far)
    {
      SetViewLookAt(position, target, up);
      SetProjectionPerspectiveFieldOfView(fieldOfView, width, height, near, far);
    }
    /// <summary>Initializes a new instance of camera copying properties of another camera.</summary>
    public Camera(Camera toCopy) : this(toCopy.Position, toCopy.Target, toCopy.Up, toCopy.FieldOfView, toCopy.Width, toCopy.Height, toCopy.Near, toCopy.Far)
    {
      ProjectionType = toCopy.ProjectionType;
      OffCenter = toCopy.OffCenter;
      UseFieldOfView = toCopy.UseFieldOfView;
      Projection = toCopy.Projection;
    }
    /// <summary>
    /// Initializes a sample camera using view and projection matrices that uses off-center projection.
    /// </summary>
    /// <param name="view">The view of the new camera.</param>
    /// <param name="projection">The projection of the new camera.</param>
    /// <param name="type">The type of the new camera.</param>
    /// <remarks>
    /// This method's offCenter parameter is set to its default value, a zero-size vector.
    /// </remarks>
    public Camera(Matrix view, Matrix projection, ProjectionType type) : this(view, projection, type, Vector2.Zero) { }
    /// <summary>
    /// Initializes a sample camera using view and projection matrices that uses off-center projection.
    /// </summary>
    /// <param name="view">The view of the new camera.</param>
    /// <param name="projection">The projection of the new camera.</param>
    /// <param name="type">The type of the new camera.</param>
    /// <param name="offCenter">The off-center offset of the new camera.</param>
    public Camera(Matrix view, Matrix projection, ProjectionType type, Vector2 offCenter)
    {
      // Off-center and projection type are set before the matrices so their change flags are
      // raised first; assigning View then decomposes it into position, target and up.
      OffCenter = offCenter;
      ProjectionType = type;
      View = view;
      Projection = projection;
    }
    /// <summary>Sets size of camera projection's view volume.</summary>
    /// <seealso cref="Viewport"/>
    public void SetSize(Viewport viewport)
    {
      SetSize(viewport.Width, viewport.Height);
    }
    /// <summary>Sets size of camera projection's view volume.</summary>
    public void SetSize(float width, float height)
    {
      Width = width;
      Height = height;
    }
    /// <summary>Sets depth of camera projection's view volume.</summary>
    /// <param name="near">Distance of near plane from starting position of camera.</param>
    /// <param name="far">Distance of far plane from starting position of camera.</param>
    public void SetDepth(float near, float far)
    {
      Near = near;
      Far = far;
    }
    /// <summary>Set viewing area of camera.</summary>
    /// <param name="viewport">The viewport that will be bound to this camera. Size of the viewport will be used.
    /// Also, clipping planes will be set.</param>
    /// <param name="near">Distance of near plane from starting position of camera.</param>
    /// <param name="far">Distance of far plane from starting position of camera.</param>
    /// <seealso cref="Viewport"/>
    public void SetArea(Viewport viewport, float near, float far)
    {
      SetSize(viewport);
      SetDepth(near, far);
    }
    /// <summary>Set viewing area of camera.</summary>
    /// <param name="width">Width of the camera viewing area.</param>
    /// <param name="height">Height of the camera viewing area.</param>
    /// <param name="near">Distance of near plane from starting position of camera.</param>
    /// <param name="far">Distance of far plane from starting position of camera.</param>
    public void SetArea(float width, float height, float near, float far)
    {
      SetSize(width, height);
      SetDepth(near, far);
    }
    public void SetProjectionPerspectiveFieldOfView(float fieldOfView, float width, float height, float near, float far)
    {
      FieldOfView = fieldOfView;
      SetSize(width, height);
      SetDepth(near, far);
    }
    /// <summary>
    /// Updates camera projection using set properties. Call this method after make some changes on
    /// size or depth of the camera or when you changed ProjectionType property. Returns updated projection.
    /// Check ProjectionNeedsUpdate property to obtain whether you need to update the projection.
    /// </summary>
    public Matrix UpdateProjection()
    {
      // Only Perspective and Orthographic are handled; any other type leaves the flag raised and
      // the previous matrix in place.
      bool success = false;
      if (ProjectionType == ProjectionType.Perspective)
      {
        if (!IsOffCenter)
        {
          // UseFieldOfView picks between angle-plus-aspect and explicit width and height;
          // off-center perspective always uses the width and height rectangle.
          if (UseFieldOfView)
          {
            _projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, Near, Far);
            success = true;
          }
          else
          {
            _projection = Matrix.CreatePerspective(Width, Height, Near, Far);
            success = true;
          }
        }
        else
        {
          Rectangle rect = OffCenterRectangle;
          // The rectangle's Top is its smaller y, which is the bottom of the view, as y points up.
          _projection = Matrix.CreatePerspectiveOffCenter(rect.Left, rect.Right, rect.Top, rect.Bottom, Near, Far);
          success = true;
        }
      }      
      else if (ProjectionType == ProjectionType.Orthographic)
      {
        if (!IsOffCenter)
        {
          _projection = Matrix.CreateOrthographic(Width, Height, Near, Far);
          success = true;
        }
        else
        {
          Rectangle rect = OffCenterRectangle;
          _projection = Matrix.CreateOrthographicOffCenter(rect.Left, rect.Right, rect.Top, rect.Bottom, Near, Far);
          success = true;
        }
      }
      ProjectionNeedsUpdate = !success;
      // The property getter is used so a projection left unbuilt still goes through the lazy path.
      return Projection;
    }
    /// <summary>Gets the off-center rectangle of the camera.</summary>
    public Rectangle OffCenterRectangle { get { return GetOffCenterRectangle(OffCenter, Width, Height); } }
    /// <summary>
    /// Gets the off-center rectangle of an off-center camera using the given camera parameters.
    /// </summary>
    /// <param name="offset">The off-center offset of the camera.</param>
    /// <param name="width">The width of the camera.</param>
    /// <param name="height">The height of the camera.</param>
    /// <returns>The off-center rectangle of the given camera.</returns>
    public static Rectangle GetOffCenterRectangle(Vector2 offset, float width, float height)
    {
      // The rectangle is centred on the origin and shifted by the offset, with values truncated to
      // int; width 800, height 600 and offset (10, 0) give left -390, top -300, size 800 by 600.
      return new Rectangle((int)(-width / 2 + offset.X), (int)(-height / 2 + offset.Y), (int)width, (int)height);
    }
    /// <summary>Set view of camera using its position, target, and up vector.</summary>
    public void SetViewLookAt(Vector3 position, Vector3 target, Vector3 up)
    {
      Position = position;
      Target = target;
      Up = up;
    }
    /// <summary>
    /// Updates the view of camera using position, target and up vector. Change Position, Target and Up property
    /// of this camera before using this method to update view matrix.
    /// </summary>
    /// <seealso cref="View"/>
    /// <seealso cref="Position"/>
    /// <seealso cref="Target"/>
    /// <seealso cref="Up"/>
    /// <seealso cref="ViewNeedsUpdate"/>
    public Matrix UpdateView(Vector3 position, Vector3 target, Vector3 up)
    {
      SetViewLookAt(position, target, up);
      return UpdateView();
    }
    /// <summary>
    /// Updates view of the camera using position, target and up vector in camera. Modify camera's view vectors and
    /// update view to make smooth changes on camera's View at runtime.
    /// </summary>
    public Matrix UpdateView()
    {
      // The matrix is built straight from the three vectors, so Up must not be parallel to the
      // direction from Position to Target.
      _view = Matrix.CreateLookAt(Position, Target, Up);
      ViewNeedsUpdate = false;
      // The flag is cleared first so reading View here does not rebuild again.
      return View;
    }
    /// <summary>
    /// Extract view vectors from view matrix.
    /// </summary>
    /// <param name="viewMatrix">View matrix to extract vectors from.</param>
    /// <param name="position">Position vector to receive.</param>
    /// <param name="target">Target vector to receive</param>
    /// <param name="up">Up vector to receive</param>
    public static void DecomposeViewLookAt(Matrix viewMatrix, out Vector3 position, out Vector3 target, out Vector3 up)
    {
      // Inverting the view gives the camera's world transform, whose translation is the eye
      // position and whose forward and up axes are the viewing directions; the target is placed
      // one unit ahead.
      var world = Matrix.Invert(viewMatrix);
      position = world.Translation;
      target = position + world.Forward;
      up = world.Up;
    }
    public static void DecomposeViewDirections(Matrix viewMatrix, out Vector3 position, out Vector3 forward, out Vector3 up)
    {
      var world = Matrix.Invert(viewMatrix);
      position = world.Translation;
      forward = world.Forward;
      up = world.Up;
    }
    /// <summary>
    /// Decompose this camera's view matrix and modify its' Position,
    /// Target, and Up vectors.
    /// </summary>
    /// <seealso cref="View"/>
    public void DecomposeView()
    {
      // Writing the backing fields directly keeps ViewNeedsUpdate from being raised by the
      // decomposition.
      DecomposeViewLookAt(View, out _position, out _target, out _up);
    }
  }
}
