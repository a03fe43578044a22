using UnityEngine;
namespace IxvaVo {
}
