/*
 * Pages the level-select scroll view through five pages with left and right arrows, centring each
 * page through its UICenterOnClick and hiding the arrow that would lead past the first or last
 * page.
 */
using UnityEngine;

public class ChooseLevelArrow : MonoBehaviour {
	
	public static ChooseLevelArrow instance;
	
	
	public UIPanel myScrollView;
	public GameObject arrowLeft;
	public GameObject arrowRight;
	
	
	public UICenterOnClick[] myUICenter = new UICenterOnClick[5];
	
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	
	void Start () {
		//左右箭头按钮初始化
		if(arrowLeft != null){
			UIEventListener.Get(arrowLeft).onClick = clickLeftArrow;
		}
		if(arrowRight != null){
			UIEventListener.Get(arrowRight).onClick = clickRightArrow;
		}
	}
	//按下左右按钮默认向左或向右一页数据（表内子组件为５个），并矫正第一个子组件和第５个子组件
	void clickLeftArrow(GameObject button){
        
		// The current page is the clip offset divided by the view width, rounded; an offset of
		// twice the width is page 2.
		int currentChildStatus = Mathf.RoundToInt(myScrollView.clipOffset.x / myScrollView.GetViewSize().x);
		
		if(currentChildStatus > 0 && currentChildStatus <= 4){
			
			myUICenter[currentChildStatus-1].OnClick();
		}
		
		
		// Arrow visibility is decided from the page before the move: leaving page 1 lands on page
		// 0, so the left arrow hides.
		if(currentChildStatus == 1){
			
			arrowLeft.SetActiveRecursively(false);
			
		}else if(currentChildStatus == 4){
			
			arrowRight.SetActiveRecursively(true);
			
		}
	}
	void clickRightArrow(GameObject button){
        
		
		int currentChildStatus = Mathf.RoundToInt(myScrollView.clipOffset.x / myScrollView.GetViewSize().x);
		
		if(currentChildStatus >= 0 && currentChildStatus < 4){
			
			myUICenter[currentChildStatus + 1].OnClick();
		}
		
		if(currentChildStatus == 0){
			
			arrowLeft.SetActiveRecursively(true);
			
		}else if(currentChildStatus == 3){
			
			arrowRight.SetActiveRecursively(false);
			
		}
	}
	//主菜单点击封面按钮和choose菜单关卡状态跳转时间切换
	public void clickChild(int data){
        
		myUICenter[data].OnClick();
		// Both arrows are shown first, then the one at an edge (page 0 or 4) is hidden.
		arrowLeft.SetActiveRecursively(true);
		arrowRight.SetActiveRecursively(true);
		if(data == 0){
			
			arrowLeft.SetActiveRecursively(false);
		}else if(data == 4){
			
			arrowRight.SetActiveRecursively(false);
			
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
