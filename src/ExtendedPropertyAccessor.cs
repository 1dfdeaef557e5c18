using System;
using System.Web;
using zalmenex.Models.DataAccessLayer;

/// <summary>
/// Binds one extended-property request to the DAL. The addressing values are read once at
/// construction, and every call routes by how many level pairs are filled.
/// </summary>
internal sealed class ExtendedPropertyAccessor : DataSource {
	/// <summary>
	/// Prop. For getting/setting the name of the prop which has to be set or get.
	/// </summary>
	protected string PropertyName;
	/// <summary>
	/// Prop. For getting/setting the level 0 type of the object, where prop(s) will be added, edited or deleted.
	/// </summary>
	protected string Level0Type;
	/// <summary>
	/// Prop. For getting/setting the level 1 type of the object, where prop(s) will be added, edited or deleted.
	/// </summary>
	protected string Level1Type;
	/// <summary>
	/// Prop. For getting/setting the level 2 type of the object, where prop(s) will be added, edited or deleted.
	/// </summary>
	protected string Level2Type;
	/// <summary>
	/// Prop. For getting/setting the level 0 name of the object, where prop(s) will be added, edited or deleted.
	/// </summary>
	protected string Level0Name;
	/// <summary>
	/// Prop. For getting/setting the level 1 name of the object, where prop(s) will be added, edited or deleted.
	/// </summary>
	protected string Level1Name;
	/// <summary>
	/// Prop. For getting/setting the level 2 name of the object, where prop(s) will be added, edited or deleted.
	/// </summary>
	protected string Level2Name;

	/// <summary>
	/// Self instance of DAL.
	/// </summary>
	private DAL _dal;
	/// <summary>
	/// Self instance of HttpContext.Current.Request.
	/// </summary>
	private HttpRequest _request;

	/// <summary>
	/// Initializes a new instance of the <see cref="ExtendedPropertyAccessor"/> class.
	/// </summary>
	public ExtendedPropertyAccessor(DAL databaseExtendedPropertiesDataAccessLayer) {
		_dal = databaseExtendedPropertiesDataAccessLayer;
		// HttpContext.Current is null outside a request thread, so this constructor must run while
		// an HTTP request is being served.
		_request = HttpContext.Current.Request;

		// Storing values sent through request in local variables.
		this.PropertyName = _request.Params["Prop"];
		// Request.Params merges query string, form, cookies and server variables. A missing key
		// yields null.
		this.Level0Type = _request.Params["L0type"];
		this.Level1Type = _request.Params["L1type"];
		this.Level2Type = _request.Params["L2type"];
		this.Level0Name = _request.Params["L0name"];
		this.Level1Name = _request.Params["L1name"];
		this.Level2Name = _request.Params["L2name"];
	}

	/// <summary>
	/// Checks the prams.
	/// </summary>
	protected int ResolveLevel() {
		// Level 0 type and name are to be set
		// for any object below the database.
		if (
			!string.IsNullOrEmpty(this.Level0Type) &&
			!string.IsNullOrEmpty(this.Level0Name)
			) {
			// Level 0 params are perfectly fine.
			// We need to check for more params.
			if (
				!string.IsNullOrEmpty(this.Level1Type) &&
				!string.IsNullOrEmpty(this.Level1Name)
				) {
				// Level 1 params are fine too,
				// hence we check the level 2 params.
				if (
					!string.IsNullOrEmpty(this.Level2Type) &&
					!string.IsNullOrEmpty(this.Level2Name)
					) {
					return 2;
				}

				return 1;
			}

			// A level counts only when both its type and its name are non-empty. Deeper pairs are
			// ignored once a shallower pair is incomplete: L2 values without an L1 pair still
			// resolve to 0.
			return 0;
		}

		// No usable level 0 pair means the property belongs to the database itself.
		return -1;
	}

	protected override bool IsReady() {
		// Only null counts as missing, so an empty Prop still passes.
		return this.PropertyName != null;
	}

	/// <override summary="DataSource.Get" />
	public override string Get() {
		if (!this.IsReady()) {
			throw new Exception("Request can not be null.");
		}

		// Every value ResolveLevel returns (-1 to 2) has a case, so null here comes only from the
		// DAL.
		string result = null;

		// Each deeper level passes all outer pairs too, outermost first.
		switch (this.ResolveLevel()) {
			// Database.
			case -1:
				result = this._dal.GetDbExtendedProperty(this.PropertyName);
				break;

			// Level 0.
			case 0:
				result = this._dal.GetL0ExtendedProperty(this.PropertyName, this.Level0Type, this.Level0Name);
				break;

			// Level 1.
			case 1:
				result = this._dal.GetL1ExtendedProperty(this.PropertyName, this.Level0Type, this.Level0Name, this.Level1Type, this.Level1Name);
				break;

			// Level 2.
			case 2:
				result = this._dal.GetL2ExtendedProperty(this.PropertyName, this.Level0Type, this.Level0Name, this.Level1Type, this.Level1Name, this.Level2Type, this.Level2Name);
				break;
		}

		return result;
	}

	/// <override summary="DataSource.Set" />
	public override void Set(string value) {
		if (!this.IsReady()) {
			throw new Exception("Request can not be null.");
		}

		// Uses the same level resolution as Get, so writes hit the object Get reads.
		switch (this.ResolveLevel()) {
			// Database.
			case -1:
				this._dal.SetDbExtendedProperty(PropertyName, value);
				break;
			// Level 0.
			case 0:
				this._dal.SetL0ExtendedProperty(PropertyName, Level0Type, Level0Name, value);
				break;
			// Level 1.
			case 1:
				this._dal.SetL1ExtendedProperty(PropertyName, Level0Type, Level0Name, Level1Type, Level1Name, value);
				break;
			// Level 2.
			case 2:
				this._dal.SetL2ExtendedProperty(PropertyName, Level0Type, Level0Name, Level1Type, Level1Name, Level2Type, Level2Name, value);
				break;
		}
	}

	/// <override summary="DataSource.Reset" />
	public override void Reset() {
		if (!this.IsReady()) {
			throw new Exception("Request can not be null.");
		}

		switch (this.ResolveLevel()) {
			// Database.
			case -1:
				this._dal.DeleteDbExtendedProperty(PropertyName);
				break;
			// Level 0.
			case 0:
				this._dal.DeleteL0ExtendedProperty(PropertyName, Level0Type, Level0Name);
				break;
			// Level 1.
			case 1:
				this._dal.DeleteL1ExtendedProperty(PropertyName, Level0Type, Level0Name, Level1Type, Level1Name);
				break;
			// Level 2.
			case 2:
				this._dal.DeleteL2ExtendedProperty(PropertyName, Level0Type, Level0Name, Level1Type, Level1Name, Level2Type, Level2Name);
				break;
		}
	}

	/// <override summary="DataSource.GetLabel" />
	public override string GetLabel() {
		// Not implemented.
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
}
