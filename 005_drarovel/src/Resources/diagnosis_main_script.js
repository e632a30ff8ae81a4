// Draws one chart from CSV text when the dygraphs library is present; without it the page
// keeps its tables and the chart area stays empty. The third argument is the chart's title, or its
// whole options (labels, title) as the speed and position series write them.
function drawChart(id, csv, title) {
  if (typeof Dygraph === "undefined" || csv.split("\n").length < 3) {
    return;
  }
  new Dygraph(document.getElementById(id), csv, typeof title === "string" ? { legend: "always", title: title } : title);
}

// Collapsible sections: a click on a section title hides or shows its content.
document.addEventListener("DOMContentLoaded", function () {
  var titles = document.getElementsByClassName("collapsible");
  for (var i = 0; i < titles.length; i++) {
    titles[i].addEventListener("click", function () {
      this.classList.toggle("expanded");
      this.classList.toggle("collapsed");
    });
  }
});
