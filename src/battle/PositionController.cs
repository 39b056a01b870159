/*
 * Stores the unit position constants entry given to SetData and exposes it read-only as con, which
 * subclasses may extend by overriding SetData.
 */
using UnityEngine;
using drataVio.models;

namespace battle {
  public class PositionController : MonoBehaviour {
    protected Constants.UnitPosition _position;

    public Constants.UnitPosition con { get { return _position; } }

    public virtual void SetData(Constants.UnitPosition position) {
      _position = position;
    }
  }
}
